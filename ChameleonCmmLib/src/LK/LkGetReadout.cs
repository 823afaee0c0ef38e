using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Server-side wrapper for read position (2004), and for the readouts pushed while auto-scales
    /// is on. The reply carries the readout.
    /// </summary>
    public class LkGetReadout : GetReadout, IChmlnServerMessage
    {
        public LkGetReadout() : base() { }
        public LkGetReadout(GetReadout msg) : base(msg) { }
        public IChmlnServerMessage Clone() { return new LkGetReadout(this); }
        public bool IsMyMessage(string rawCmdString)
        {
            return LkReply.IsCommand(rawCmdString, LkCommands.ReadPositionCmd);
        }
        public bool UnpackRawAppInput()
        {
            LkReply.SetForwardFlags(this);
            return true;
        }
        public string PackRawOutput2App()
        {
            return RawAppResponseString = LkReply.PackPosition(RawAppCmdString, Readout);
        }
    }
}
