namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// A message as it travels between the application and the controller: its raw forms on both
    /// sides and the flags that tell each handler what is still to be done with it.
    /// </summary>
    public interface IChmlnMessage
    {
        ICmmMessageType MessageType { get; }
        string RawAppCmdString { get; set; }
        string RawAppResponseString { get; set; }
        string RawCmmCmdString { get; set; }
        string RawCmmResponseString { get; set; }
        bool Svr_NeedsAckToApp { get; set; }
        bool Svr_NeedsCmmResponse { get; set; }
        bool Svr_NeedsCmmSend { get; set; }
        bool Svr_NeedsResponseToApp { get; set; }
        bool Clnt_NeedsSendToCmm { get; set; }
        bool Clnt_NeedsResponseFromCmm { get; set; }
        bool IsUnsolicited { get; set; }
        bool IsBlocking { get; set; }
    }
}
