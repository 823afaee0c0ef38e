using System;
using System.Globalization;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.FDC
{
    /// <summary>
    ///     JogBoxKey, the controller's notice "&lt;2&lt;KEY x,y,z" that a jog box key was pressed,
    ///     with the position. It is unsolicited.
    /// </summary>
    internal class FdcJogBoxKey : JogBoxKey, IChmlnClientMessage
    {
        #region CLASS_INITIALIZATION
        public FdcJogBoxKey() : base() { }

        /// <summary>
        ///  Copy Constructor
        /// </summary>
        /// <param name="msg"></param>
        public FdcJogBoxKey(JogBoxKey msg) : base(msg) { }
        #endregion
        #region IChmlnClientMessage Interface Implementation
        public IChmlnClientMessage Clone()
        {
            return new FdcJogBoxKey(this);
        }

        public IChmlnClientMessage Clone(IChmlnMessage msg)
        {
            return new FdcJogBoxKey((JogBoxKey)msg);
        }

        public bool IsMyResponse(string rawResponseString)
        {
            return (rawResponseString.Contains("<2<KEY "));
        }

        /// <summary>
        /// Jog box keys only arrive from the controller; they are never sent.
        /// </summary>
        public string PackRawOutput2Cmm()
        {
            throw (new NotSupportedException());
        }

        public bool UnpackRawCmmResponse()
        {
            string[] poses = RawCmmResponseString.Substring(RawCmmResponseString.IndexOf("<2<KEY") + 6).Split(',');
            ReadPosition = new Position(Convert.ToDouble(poses[0], CultureInfo.InvariantCulture),
                                        Convert.ToDouble(poses[1], CultureInfo.InvariantCulture),
                                        Convert.ToDouble(poses[2], CultureInfo.InvariantCulture));
            return true;
        }
        #endregion
    }
}
