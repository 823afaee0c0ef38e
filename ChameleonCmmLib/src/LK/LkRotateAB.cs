/*
 * Decodes an LK rotate command into A and B head angles and answers with the machine's XYZ
 * position rather than the angles. Every constructor gives currentPosition a default of the
 * origin, and the ones taking a position fall back to the origin on null. Clone goes through the
 * copy constructor, so a cloned message also starts at the origin. For a CMM result, the server
 * assigns the tracked position before packing the reply.
 */
using System;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Utility;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    public class LkRotateAB : RotateAB, IChmlnServerMessage
    {
        /// <summary>
        /// Position reported in the reply; the server fills it from the machine's tracked position
        /// once the CMM answers.
        /// </summary>
        internal IPosition currentPosition { get; set; }
        public LkRotateAB()
            : base()
        {
            currentPosition = new Position(0, 0, 0);
        }

        public LkRotateAB(RotateAB msg)
            : base(msg)
        {
            currentPosition = new Position(0, 0, 0);
        }

        public LkRotateAB(double A, double B)
            : base(A, B)
        {
            currentPosition = new Position(0, 0, 0);
        }
        public LkRotateAB(RotationAngle AB)
            : base(AB)
        {
            currentPosition = new Position(0, 0, 0);
        }
        public LkRotateAB(IPosition curPos)
            : base()
        {
            currentPosition = curPos != null ? curPos : new Position(0, 0, 0);
        }

        public LkRotateAB(double A, double B, IPosition curPos)
            : base(A, B)
        {
            currentPosition = curPos != null ? curPos : new Position(0, 0, 0);
        }
        public LkRotateAB(RotationAngle AB, IPosition curPos)
            : base(AB)
        {
            currentPosition = curPos != null ? curPos : new Position(0, 0, 0);
        }
        public IChmlnServerMessage Clone()
        {
            return new LkRotateAB(this);
        }

        public bool IsMyMessage(string rawCmdString)
        {
            bool msgMatch = false;
            LkParsedMessage msg = LkUtil.ParseLkStr(rawCmdString);
            if (msg.MsgTypeID.Equals(LkCommands.RotatePh9Cmd.CmdString))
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
            // A comes from the first four hex characters of the body, read without a sign.
            double A = LkUtil.HexStr2Int(msg.MsgBody.Substring(0, 4));
            //B is a negative number and needs to be modified to make it a negative value
            double B = 0;
            double rawB = LkUtil.HexStr2Int(msg.MsgBody.Substring(4, 4));
            // Raw B values above 720 are read as 16-bit two's complement negatives: 65446 gives
            // -(65536 - 65446) = -90, while 90 stays 90.
            if (rawB > 720)
            {
                B = -(65536 - rawB);
            }
            else
            {
                B = rawB;
            }
            // Both raw values are halved, so a raw A of 180 and a decoded B of -90 become 90 and
            // -45.
            AngleToRotate = new RotationAngle(A / 2, B / 2);
            return Success;
        }

        public string PackRawOutput2App()
        {
            // The property can be set to null from within the assembly, so a null is replaced by a
            // new Position before conversion.
            if (currentPosition == null)
            {
                currentPosition = new Position();
            }
            // Only the position is reported back; the decoded angles do not appear in the reply.
            IPosition resultPosition = currentPosition.NativeToRotated();
            LkParsedMessage msg = LkUtil.ParseLkStr(RawAppCmdString);

            return RawAppResponseString = LkUtil.PackLkStr(msg.MsgCounter, "0001",
                            String.Format("{0}{1}{2}{3}",
                                LkUtil.DoubleScale2Str(resultPosition.PosX),
                                LkUtil.DoubleScale2Str(resultPosition.PosY),
                                LkUtil.DoubleScale2Str(resultPosition.PosZ),
                                "0000000000000000"));
        }
    }
}
