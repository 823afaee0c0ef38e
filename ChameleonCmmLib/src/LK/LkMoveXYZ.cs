/*
 * Decodes an LK move command into a target position and packs that same target back as the LK
 * reply. Either of two command codes, assigned in the server constructor, is accepted. The reply
 * reuses the counter of the request stored in RawAppCmdString.
 */
using System;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.LK
{
    class LkMoveXYZ : MoveXYZ, IChmlnServerMessage
    {
        public LkMoveXYZ()
            : base()
        {
            IsBlocking = true;
        }

        public LkMoveXYZ(MoveXYZ msg)
            : base(msg)
        {
        }

        public IChmlnServerMessage Clone()
        {
            return new LkMoveXYZ(this);
        }

        public bool IsMyMessage(string rawCmdString)
        {
            bool msgMatch = false;
            LkParsedMessage msg = LkUtil.ParseLkStr(rawCmdString);
            // The plain and the alternate move codes both map to this one handler.
            if (msg.MsgTypeID.Equals(LkCommands.MoveXYZCmd.CmdString) ||
                msg.MsgTypeID.Equals(LkCommands.MoveXYZCmdSpc.CmdString))
            {
                msgMatch = true;
            }
            return msgMatch;
        }

        public bool UnpackRawAppInput()
        {
            bool Success = true;
            Svr_NeedsAckToApp = true;
            Svr_NeedsCmmResponse = true;
            Svr_NeedsCmmSend = true;
            Svr_NeedsResponseToApp = true;
            LkParsedMessage msg = LkUtil.ParseLkStr(RawAppCmdString);
            // As with measure, the body needs at least 24 characters: three 8-character hex fields
            // for X, Y and Z.
            IPosition uncorrectedPosition = new Position(LkUtil.HexStr2DoubleScale(msg.MsgBody.Substring(0, 8)),
                                                    LkUtil.HexStr2DoubleScale(msg.MsgBody.Substring(8, 8)),
                                                    LkUtil.HexStr2DoubleScale(msg.MsgBody.Substring(16, 8)));
            // The stored target is the RotatedToNative form, which the server records as the last
            // commanded position.
            MovePosition = uncorrectedPosition.RotatedToNative();
            return Success;
        }

        public string PackRawOutput2App()
        {
            LkParsedMessage msg = LkUtil.ParseLkStr(RawAppCmdString);
            // The target is passed through NativeToRotated before packing, the counterpart of the
            // RotatedToNative call made on unpack.
            IPosition resultPosition = MovePosition.NativeToRotated();

            return RawAppResponseString = LkUtil.PackLkStr(msg.MsgCounter, "0001",
                            String.Format("{0}{1}{2}{3}",
                                LkUtil.DoubleScale2Str(resultPosition.PosX),
                                LkUtil.DoubleScale2Str(resultPosition.PosY),
                                LkUtil.DoubleScale2Str(resultPosition.PosZ),
                                "0000000000000000"));
        }
    }
}
