using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Server-side wrapper for an error. No packet asks for it; the reply, type 0003, carries the
    /// error code as 8 hex digits, with the counter of LastSentMessage.
    /// </summary>
    public class LkError : Error, IChmlnServerMessage
    {
        public LkError() : base() { }
        public LkError(Error msg) : base(msg) { }
        /// <summary>
        /// The application packet the error answers.
        /// </summary>
        public string LastSentMessage { get; set; }
        public IChmlnServerMessage Clone() { return new LkError(this) { LastSentMessage = LastSentMessage }; }
        public bool IsMyMessage(string rawCmdString) { return false; }
        public bool UnpackRawAppInput() { return true; }
        public string PackRawOutput2App()
        {
            return RawAppResponseString = LkUtil.PackLkStr(LkReply.Counter(LastSentMessage), "0003",
                LkUtil.Double2Str((int)ErrorData.ErrorCode));
        }
    }
}
