using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Server-side wrapper for clear error (8001) and the take-hit request (FFFF). A take-hit
    /// request is only acknowledged: the operator's hit answers it later. The reply to a clear
    /// error carries the current position.
    /// </summary>
    public class LkClearError : ClearError, IChmlnServerMessage
    {
        public LkClearError() : base() { }
        public LkClearError(ClearError msg) : base(msg) { }
        public bool ManualHitRequest { get; set; }
        public IPosition CurrentPosition { get; set; }
        public IChmlnServerMessage Clone() { return new LkClearError(this); }
        public bool IsMyMessage(string rawCmdString)
        {
            return LkReply.IsCommand(rawCmdString, LkCommands.ClearErrorCmd, LkCommands.ClearManualHitCmd);
        }
        public bool UnpackRawAppInput()
        {
            LkReply.SetForwardFlags(this);
            ManualHitRequest = LkReply.IsCommand(RawAppCmdString, LkCommands.ClearManualHitCmd);
            if (ManualHitRequest)
            {
                Svr_NeedsCmmSend = false;
                Svr_NeedsResponseToApp = false;
            }
            return true;
        }
        public string PackRawOutput2App()
        {
            return RawAppResponseString = LkReply.PackPosition(RawAppCmdString, CurrentPosition);
        }
    }
}
