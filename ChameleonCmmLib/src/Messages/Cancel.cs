using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Cancels the running command; EStopCancel marks a cancel after an emergency stop.
    /// </summary>
    public class Cancel : ChmlnMessage
    {
        public Cancel() : base(ICmmMessageType.CANCEL) { }
        public Cancel(bool IsEstopCancel) : base(ICmmMessageType.CANCEL) { EStopCancel = IsEstopCancel; }
        public Cancel(Cancel msg) : base(msg) { EStopCancel = msg.EStopCancel; }
        public bool EStopCancel { get; set; }
    }
}
