using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// A key pressed on the jog box, with the position the machine reported with it.
    /// </summary>
    public class JogBoxKey : ChmlnMessage
    {
        public JogBoxKey() : base(ICmmMessageType.JOGBOXKEY) { }
        public JogBoxKey(JogBoxKey msg) : base(msg) { ReadPosition = msg.ReadPosition; }
        public IPosition ReadPosition { get; set; }
    }
}
