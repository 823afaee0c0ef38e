using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Clears an error on the machine. The controller command is empty, so no reply is awaited.
    /// </summary>
    public class ClearError : ChmlnMessage
    {
        public ClearError() : base(ICmmMessageType.CLEARERROR) { Clnt_NeedsResponseFromCmm = false; }
        public ClearError(ClearError msg) : base(msg) { }
    }
}
