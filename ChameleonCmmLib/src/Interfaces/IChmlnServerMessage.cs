namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// Application-side form of a message: reads the application packet and packs the reply.
    /// </summary>
    public interface IChmlnServerMessage : IChmlnMessage
    {
        IChmlnServerMessage Clone();
        bool IsMyMessage(string rawCmdString);
        bool UnpackRawAppInput();
        string PackRawOutput2App();
    }
}
