using System;
using System.Linq;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.FDC
{
    /// <summary>
    ///     Home, tells the CMM to automatically do a home and zeros 
    ///     new coordinate system. This is an auto-zero
    /// </summary>
    internal class FdcHome : Home, IChmlnClientMessage
    {
        #region CLASS_INITIALIZATION
        public FdcHome() : base() { }

        /// <summary>
        ///  Copy Constructor
        /// </summary>
        /// <param name="homeMsg"></param>
        public FdcHome(Home homeMsg) : base(homeMsg) { }
        #endregion
        #region IChmlnClientMessage Interface Implementation
        public IChmlnClientMessage Clone()
        {
            return new FdcHome(this);
        }

        public IChmlnClientMessage Clone(IChmlnMessage msg)
        {
            return new FdcHome((Home)msg);
        }
        /// <summary>
        /// Matches any reply containing "%\r\n". Because this prototype is registered first, such
        /// unsolicited lines resolve to HOME.
        /// </summary>
        public bool IsMyResponse(string rawResponseString)
        {
            return (rawResponseString.Contains("%\r\n"));
        }

        public string PackRawOutput2Cmm()
        {
            // This command starts the automatic homing and zeroing. On its reply the client marks
            // the machine homed and initialised.
            return (RawCmmCmdString = "AUTZER\r\n");
        }

        public bool UnpackRawCmmResponse()
        {
            return true;
        }
        #endregion
    }
}
