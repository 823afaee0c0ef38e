/*
 * Adapts the shared ClearError message for the FDC controller; it sends an empty command string
 * and treats any reply containing a READY line as its response.
 */
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.FDC
{
    class FdcClearError : ClearError, IChmlnClientMessage
    {
        public FdcClearError() : base() { }
        public FdcClearError(ClearError msg) : base(msg) { }
        public IChmlnClientMessage Clone() { return new FdcClearError(this); }
        public IChmlnClientMessage Clone(IChmlnMessage msg) { return new FdcClearError(msg as ClearError); }
        public bool IsMyResponse(string rawResponseString)
        {
            // This uses Contains, unlike the exact Equals in FdcCancel, so extra text around the
            // READY line still matches.
            return rawResponseString.Contains("READY\r\n");

        }
        public string PackRawOutput2Cmm() { return RawCmmCmdString = ""; }
        public bool UnpackRawCmmResponse() { return true; }
    }
}
