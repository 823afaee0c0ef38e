namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// Controller-side form of a message: packs the controller command and reads its reply.
    /// </summary>
    public interface IChmlnClientMessage : IChmlnMessage
    {
        IChmlnClientMessage Clone();
        IChmlnClientMessage Clone(IChmlnMessage msg);
        bool IsMyResponse(string rawResponseString);
        string PackRawOutput2Cmm();
        bool UnpackRawCmmResponse();
    }
}
