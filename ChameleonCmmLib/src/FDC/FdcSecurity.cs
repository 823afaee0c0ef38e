using System;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.FDC
{
    /// <summary>
    ///     Security, the controller's challenge. A GET asks for it ("SHOW SECURITY", answered
    ///     "SECURITY n"); a SET built from that answer gives it back ("SECURITY n", answered "%").
    /// </summary>
    internal class FdcSecurity : ChmlnMessage, IChmlnClientMessage
    {
        /// <summary>
        /// Commands sent to the controller before the next challenge round.
        /// </summary>
        public const int MAX_CMM_COMMANDS = 20;

        #region CLASS_INITIALIZATION
        public FdcSecurity(ICmmOperation Op) : base(ICmmMessageType.SECURITY) { Operation = Op; }

        /// <summary>
        ///  Copy Constructor, with the operation of the copy
        /// </summary>
        public FdcSecurity(FdcSecurity msg, ICmmOperation Op) : base(msg)
        {
            Operation = Op;
            Challenge = msg.Challenge;
        }
        #endregion

        public ICmmOperation Operation { get; set; }
        public string Challenge { get; set; } = "";

        #region IChmlnClientMessage Interface Implementation
        public IChmlnClientMessage Clone()
        {
            return new FdcSecurity(this, Operation);
        }

        public IChmlnClientMessage Clone(IChmlnMessage msg)
        {
            return new FdcSecurity((FdcSecurity)msg, ((FdcSecurity)msg).Operation);
        }

        public bool IsMyResponse(string rawResponseString)
        {
            switch (Operation)
            {
                case ICmmOperation.GET: return rawResponseString.StartsWith("SECURITY ");
                case ICmmOperation.SET: return rawResponseString.Equals("%\r\n");
                default: return false;
            }
        }

        public string PackRawOutput2Cmm()
        {
            return (RawCmmCmdString = (Operation == ICmmOperation.SET) ? "SECURITY " + Challenge + "\r\n" : "SHOW SECURITY\r\n");
        }

        public bool UnpackRawCmmResponse()
        {
            if (Operation == ICmmOperation.GET)
            {
                Challenge = RawCmmResponseString.Substring(9).Trim();
            }
            return true;
        }
        #endregion
    }
}
