using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Server-side wrapper for set parameter (6002). The packet's ConfigId names the property
    /// through LkUtil.LkParameterList, and the value follows it: a scaled 8-hex value for speeds
    /// and distances, an 8-hex flag for auto-scales, an 8-hex integer for probe active and three
    /// scaled values, in the application's frame, for the probe offsets. The reply carries the
    /// current position.
    /// </summary>
    public class LkCmmParam : CmmParam, IChmlnServerMessage
    {
        public LkCmmParam(ICmmProperties Prop) : base(Prop) { }
        public LkCmmParam(ICmmProperties Prop, ICmmOperation Op) : base(Prop, Op) { }
        public LkCmmParam(CmmParam msg) : base(msg) { }
        public IChmlnServerMessage Clone() { return new LkCmmParam(this); }
        public bool IsMyMessage(string rawCmdString)
        {
            return LkReply.IsCommand(rawCmdString, LkCommands.SetParamCmd);
        }
        public bool UnpackRawAppInput()
        {
            LkReply.SetForwardFlags(this);
            LkParsedMessage msg = LkUtil.ParseLkStr(RawAppCmdString);
            Operation = ICmmOperation.SET;
            Property = ICmmProperties.UNKNOWN;
            foreach (LkParameter param in LkUtil.LkParameterList)
            {
                if (param.Code.Equals(msg.ConfigId))
                {
                    Property = param.Type;
                    break;
                }
            }
            string body = msg.MsgBody;
            switch (Property)
            {
                case ICmmProperties.AUTOSCALES:
                    ValueBool = LkUtil.HexStr2Int(body.Substring(0, 8)) != 0;
                    break;
                case ICmmProperties.PROBEACTIVE:
                    ValueInt = LkUtil.HexStr2Int(body.Substring(0, 8));
                    break;
                case ICmmProperties.PROBEOFFSETS:
                    IPosition offsets = new Position(LkUtil.HexStr2DoubleScale(body.Substring(0, 8)),
                                                     LkUtil.HexStr2DoubleScale(body.Substring(8, 8)),
                                                     LkUtil.HexStr2DoubleScale(body.Substring(16, 8))).RotatedToNative();
                    ValuePoint = new Point(offsets.PosX, offsets.PosY, offsets.PosZ);
                    break;
                case ICmmProperties.PROBETYPE:
                case ICmmProperties.UNKNOWN:
                    break;
                default:
                    ValueDouble = LkUtil.HexStr2DoubleScale(body.Substring(0, 8));
                    break;
            }
            return true;
        }
        public string PackRawOutput2App()
        {
            return RawAppResponseString = LkReply.PackPosition(RawAppCmdString, Machine.CurrentPosition);
        }
    }
}
