/*
 * Handles an app's LK request to switch the CMM between DCC and manual mode: it recognizes codes
 * 6001 and 6000, records the chosen mode, and answers the app with the current position, since the
 * CMM reply carries no new position. RawAppCmdString must be set before UnpackRawAppInput or
 * PackRawOutput2App is called, because both of them parse it again.
 */
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.LK
{
    public class LkSetMode:SetMode,IChmlnServerMessage
    {
        public LkSetMode() : base() { }
        public LkSetMode(SetMode msg) : base(msg) { }
        public IChmlnServerMessage Clone() { return new LkSetMode(this); }
        public bool IsMyMessage(string rawCmdString)
        {
            bool bRet = false;
            LkParsedMessage p = LkUtil.ParseLkStr(rawCmdString);
            if (p.MsgTypeID.Equals(LkCommands.DccModeCmd.CmdString)||
                p.MsgTypeID.Equals(LkCommands.ManualModeCmd.CmdString))
            {
                bRet = true;
            }

            return bRet;
        }
        public bool UnpackRawAppInput()
        {
            LkParsedMessage p = LkUtil.ParseLkStr(RawAppCmdString);
            // Only 6001 turns DccMode on; any other type, including 6000, leaves it false.
            if (p.MsgTypeID.Equals(LkCommands.DccModeCmd.CmdString))
            {
                DccMode = true;
            }
            else
            {
                DccMode = false;
            }

            //All of these appear to be necessary
            Svr_NeedsAckToApp = true;
            Svr_NeedsCmmResponse = true;
            Svr_NeedsCmmSend = true;
            Svr_NeedsResponseToApp = true;

            return true;
        }
        public string PackRawOutput2App()
        {
            LkParsedMessage p = LkUtil.ParseLkStr(RawAppCmdString);
            if (CurrentPosition == null)
                CurrentPosition = new Position();
            // The reply body is X, Y and Z, each scaled to eight hex characters, followed by
            // sixteen zeros; for example X = 1.5 becomes 00003A98. The counter is copied from the
            // request.
            IPosition pos = CurrentPosition.NativeToRotated();
            RawAppResponseString = LkUtil.PackLkStr(p.MsgCounter,
                "0001",
                string.Format("{0}{1}{2}{3}",
                LkUtil.DoubleScale2Str(pos.PosX), LkUtil.DoubleScale2Str(pos.PosY),
                LkUtil.DoubleScale2Str(pos.PosZ), "0000000000000000"));
            return RawAppResponseString;
        }
        //We need this becuase the CMM doesn't actually return the new position, just the old one with a success ack
        public IPosition CurrentPosition { get; set; }
    }
}
