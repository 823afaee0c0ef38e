using System;
using System.Globalization;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.FDC
{
    /// <summary>
    ///     Measure, probes the point along its vector. The controller answers
    ///     "&lt;2&lt;HIT x,y,z,i,j,k"; in manual mode the same line comes unsolicited with the
    ///     operator's hit.
    /// </summary>
    internal class FdcMeasure : Measure, IChmlnClientMessage
    {
        #region CLASS_INITIALIZATION
        public FdcMeasure() : base() { }

        /// <summary>
        ///  Copy Constructor
        /// </summary>
        /// <param name="msg"></param>
        public FdcMeasure(Measure msg) : base(msg) { }
        #endregion
        #region IChmlnClientMessage Interface Implementation
        public IChmlnClientMessage Clone()
        {
            return new FdcMeasure(this);
        }

        public IChmlnClientMessage Clone(IChmlnMessage msg)
        {
            return new FdcMeasure((Measure)msg);
        }

        public bool IsMyResponse(string rawResponseString)
        {
            return (rawResponseString.Contains("<2<HIT "));
        }

        public string PackRawOutput2Cmm()
        {
            return (RawCmmCmdString = String.Format(CultureInfo.InvariantCulture, "PTMEAS {0:0.00000},{1:0.00000},{2:0.00000},{3:0.00000},{4:0.00000},{5:0.00000}\r\n",
                MeasurePoint.PosX, MeasurePoint.PosY, MeasurePoint.PosZ,
                MeasurePoint.VectorI, MeasurePoint.VectorJ, MeasurePoint.VectorK));
        }

        /// <summary>
        /// Six comma-separated values follow the 6-character prefix.
        /// </summary>
        public bool UnpackRawCmmResponse()
        {
            string[] hit = RawCmmResponseString.Substring(RawCmmResponseString.IndexOf("<2<HIT") + 6).Split(',');
            CultureInfo dot = CultureInfo.InvariantCulture;
            MeasurePoint = new Point(Convert.ToDouble(hit[0], dot), Convert.ToDouble(hit[1], dot), Convert.ToDouble(hit[2], dot),
                                     Convert.ToDouble(hit[3], dot), Convert.ToDouble(hit[4], dot), Convert.ToDouble(hit[5], dot));
            return true;
        }
        #endregion
    }
}
