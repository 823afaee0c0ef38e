using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Moves the machine to MovePosition, in the native frame.
    /// </summary>
    public class MoveXYZ : ChmlnMessage
    {
        public MoveXYZ() : base(ICmmMessageType.MOVEXYZ) { }
        public MoveXYZ(MoveXYZ msg) : base(msg) { MovePosition = msg.MovePosition; }
        public IPosition MovePosition { get; set; }
    }
}
