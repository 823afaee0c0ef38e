/*
 * Wraps the shared Cancel message for the FDC controller: it packs the cancel as the character 1
 * followed by STX and accepts only an exact READY line as its reply.
 */
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.FDC
{
    class FdcCancel : Cancel,IChmlnClientMessage
    {
        public FdcCancel() : base() { EStopCancel = false; }
        public FdcCancel(bool IsEstopCancel) : base(IsEstopCancel) { }
        public FdcCancel(Cancel msg) : base(msg) { }
        public IChmlnClientMessage Clone() { return new FdcCancel(this); }
        public IChmlnClientMessage Clone(IChmlnMessage msg) { return new FdcCancel(msg as Cancel); }

        public bool IsMyResponse(string rawResponseString)
        {
            return (rawResponseString.Equals("READY\r\n"));
        }
        public string PackRawOutput2Cmm()
        {
            // The packed text is also stored in RawCmmCmdString, so the inherited field and the
            // return value stay identical.
            return RawCmmCmdString = "1" + "\x02";
        }
        public bool UnpackRawCmmResponse() { return true; }
    }
}
