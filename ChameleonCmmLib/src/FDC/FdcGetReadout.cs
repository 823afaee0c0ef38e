using System;
using System.Globalization;
using System.Linq;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Utility;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.FDC
{
    /// <summary>
    ///     GetReadout, asks the CMM for
    ///     for the current the current scale readings.
    /// </summary>
    internal class FdcGetReadout : GetReadout, IChmlnClientMessage
    {
        #region CLASS_INITIALIZATION
        public FdcGetReadout() : base() { }

        /// <summary>
        ///  Copy Constructor
        /// </summary>
        /// <param name="msg"></param>
        public FdcGetReadout(GetReadout msg) : base(msg) { }

        #endregion
        #region IChmlnClientMessage Interface Implementation
        public IChmlnClientMessage Clone()
        {
            return new FdcGetReadout(this);
        }

        public IChmlnClientMessage Clone(IChmlnMessage msg)
        {
            return new FdcGetReadout((GetReadout)msg);
        }
        /// <summary>
        /// Any line containing "&lt;2&lt;POS " is taken as a readout, whether it was requested or
        /// not.
        /// </summary>
        public bool IsMyResponse(string rawResponseString)
        {
            return (rawResponseString.Contains("<2<POS "));
        }

        public string PackRawOutput2Cmm()
        {
            return RawCmmCmdString = ">2>GETPOS\r\n";
        }

        public bool UnpackRawCmmResponse()
        {
            bool retVal = true;
            if (Readout == null)
            {
                Readout = new Position();
            }
            // Skips the 6-character "<2<POS" prefix and expects at least three comma-separated
            // values, X, Y and Z. Fewer fields or non-numeric text throws. Parsing uses the
            // invariant culture, as the controller writes a dot decimal.
            string[] poses = RawCmmResponseString.Substring(6).Split(',');
            Readout.PosX = Convert.ToDouble(poses[0], CultureInfo.InvariantCulture);
            Readout.PosY = Convert.ToDouble(poses[1], CultureInfo.InvariantCulture);
            Readout.PosZ = Convert.ToDouble(poses[2], CultureInfo.InvariantCulture);
            return retVal;
        }
        #endregion
    }
}
