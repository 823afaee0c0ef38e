using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Common base of every message. A message crosses from the application side to the controller
    /// side and back by copies, so the copy constructor carries every field.
    /// </summary>
    public abstract class ChmlnMessage : IChmlnMessage
    {
        protected ChmlnMessage(ICmmMessageType Type)
        {
            messageType = Type;
        }

        /// <summary>
        ///  Copy Constructor
        /// </summary>
        protected ChmlnMessage(IChmlnMessage msg)
        {
            messageType = msg.MessageType;
            RawAppCmdString = msg.RawAppCmdString;
            RawAppResponseString = msg.RawAppResponseString;
            RawCmmCmdString = msg.RawCmmCmdString;
            RawCmmResponseString = msg.RawCmmResponseString;
            Svr_NeedsAckToApp = msg.Svr_NeedsAckToApp;
            Svr_NeedsCmmResponse = msg.Svr_NeedsCmmResponse;
            Svr_NeedsCmmSend = msg.Svr_NeedsCmmSend;
            Svr_NeedsResponseToApp = msg.Svr_NeedsResponseToApp;
            Clnt_NeedsSendToCmm = msg.Clnt_NeedsSendToCmm;
            Clnt_NeedsResponseFromCmm = msg.Clnt_NeedsResponseFromCmm;
            IsUnsolicited = msg.IsUnsolicited;
            IsBlocking = msg.IsBlocking;
        }

        private ICmmMessageType messageType;
        public ICmmMessageType MessageType
        {
            get { return messageType; }
        }

        public string RawAppCmdString { get; set; } = "";
        public string RawAppResponseString { get; set; } = "";
        public string RawCmmCmdString { get; set; } = "";
        public string RawCmmResponseString { get; set; } = "";

        public bool Svr_NeedsAckToApp { get; set; }
        // Only the handlers' own internal messages clear these two.
        public bool Svr_NeedsCmmResponse { get; set; } = true;
        public bool Svr_NeedsCmmSend { get; set; }
        public bool Svr_NeedsResponseToApp { get; set; } = true;
        public bool Clnt_NeedsSendToCmm { get; set; } = true;
        /// <summary>
        /// Whether the controller answers the command; the client waits on nothing else.
        /// </summary>
        public bool Clnt_NeedsResponseFromCmm { get; set; } = true;
        public bool IsUnsolicited { get; set; }
        public bool IsBlocking { get; set; }
    }
}
