using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Server-side wrapper for reading the probe head (2007). The reply carries the angles as
    /// LkRotateAB reads them: 4-character hex counts of half-degrees, B in 16-bit two's
    /// complement.
    /// </summary>
    public class LkReadAB : ReadAB, IChmlnServerMessage
    {
        public LkReadAB() : base() { }
        public LkReadAB(ReadAB msg) : base(msg) { }
        public IChmlnServerMessage Clone() { return new LkReadAB(this); }
        public bool IsMyMessage(string rawCmdString)
        {
            return LkReply.IsCommand(rawCmdString, LkCommands.ReadPh9Cmd);
        }
        public bool UnpackRawAppInput()
        {
            LkReply.SetForwardFlags(this);
            return true;
        }
        public string PackRawOutput2App()
        {
            int a = (int)(AnglesAB.RotationA * 2) & 0xFFFF;
            int b = (int)(AnglesAB.RotationB * 2) & 0xFFFF;
            return RawAppResponseString = LkUtil.PackLkStr(LkReply.Counter(RawAppCmdString), "0001",
                string.Format("{0:X4}{1:X4}", a, b));
        }
    }
}
