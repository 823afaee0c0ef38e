using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Initialises the machine; IsReset tells a reset from a plain init. The reply reports
    /// CurrentPosition.
    /// </summary>
    public class InitCmm : ChmlnMessage
    {
        public InitCmm() : base(ICmmMessageType.INIT) { }
        public InitCmm(InitCmm msg) : base(msg)
        {
            IsReset = msg.IsReset;
            CurrentPosition = msg.CurrentPosition;
        }
        public bool IsReset { get; set; }
        public IPosition CurrentPosition { get; set; }
    }
}
