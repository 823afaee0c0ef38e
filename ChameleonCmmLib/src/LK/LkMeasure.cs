/*
 * Decodes an LK measure command into a probe point and packs the measured point back into an LK
 * reply. UnpackRawAppInput reads three coordinates, converts them with RotatedToNative and derives
 * the approach vector from LastCommandedPosition. The server sets that field and calls
 * UnpackRawAppInput a second time. PackRawOutput2App converts the point back and packs it under
 * the counter of the request held in RawAppCmdString.
 */
using System;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.LK
{
    public class LkMeasure : Measure, IChmlnServerMessage
    {
        /// <summary>
        /// Point the probe is taken to have approached from; it stays a new Position until the
        /// server assigns the machine's last move target.
        /// </summary>
        internal Position LastCommandedPosition = new Position();
        public LkMeasure()
            : base()
        {
            // Of these constructors, only this one sets IsBlocking; it builds the template the
            // server registers.
            IsBlocking = true;
        }

        public LkMeasure(Point measurePos) : base(measurePos)
        {
        }

        public LkMeasure(double X, double Y, double Z,
               double I, double J, double K)
            : base(X, Y, Z, I, J, K)
        {
        }

        public LkMeasure(Measure msg)
            : base(msg)
        {
        }

        public IChmlnServerMessage Clone()
        {
            return new LkMeasure(this);
        }

        public bool IsMyMessage(string rawCmdString)
        {
            bool msgMatch = false;
            LkParsedMessage msg = LkUtil.ParseLkStr(rawCmdString);
            if (msg.MsgTypeID.Equals(LkCommands.MeasureCmd.CmdString))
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
            // MsgBody must hold at least 24 characters, three 8-character hex fields for X, Y and
            // Z, or Substring throws.
            IPosition UncorrectedPosition = new Position(
                                                LkUtil.HexStr2DoubleScale(msg.MsgBody.Substring(0, 8)),
                                                LkUtil.HexStr2DoubleScale(msg.MsgBody.Substring(8, 8)),
                                                LkUtil.HexStr2DoubleScale(msg.MsgBody.Substring(16, 8))).RotatedToNative();

            if (LastCommandedPosition == null)
            {
                LastCommandedPosition = new Position();
            }
            // The vector points from the hit toward the last commanded point: a move to (10,0,0)
            // and a hit at (8,0,0) give (2,0,0), which the next line normalizes to (1,0,0).
            MeasurePoint = new Point(UncorrectedPosition.PosX,
                                       UncorrectedPosition.PosY,
                                       UncorrectedPosition.PosZ, (LastCommandedPosition.PosX) - UncorrectedPosition.PosX
                                                                , (LastCommandedPosition.PosY) - UncorrectedPosition.PosY
                                                                , (LastCommandedPosition.PosZ) - UncorrectedPosition.PosZ);
            MeasurePoint.NormalizeVec();
            return Success;
        }

        public string PackRawOutput2App()
        {
            LkParsedMessage msg = LkUtil.ParseLkStr(RawAppCmdString);
            IPosition resultPosition = MeasurePoint.NativeToRotated();
            // The reply holds the three scaled coordinates followed by sixteen zero characters,
            // under the counter parsed from the original request.
            return RawAppResponseString = LkUtil.PackLkStr(msg.MsgCounter, "0002",
                            String.Format("{0}{1}{2}{3}",
                                LkUtil.DoubleScale2Str(resultPosition.PosX),
                                LkUtil.DoubleScale2Str(resultPosition.PosY),
                                LkUtil.DoubleScale2Str(resultPosition.PosZ),
                                "0000000000000000"));
        }
    }
}
