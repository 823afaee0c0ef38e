using System.Collections.Generic;

namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// Machine-side handler: turns messages into controller commands on CmmQueue and controller
    /// replies into messages on ServerQueue.
    /// </summary>
    public interface IChmlnClient
    {
        List<IChmlnMessage> ServerQueue { get; }
        List<IChmlnMessage> CmmQueue { get; }
        bool ProcessCmmResponse(string Input);
        bool SendMsg(IChmlnMessage msg);
        bool IdleLoop();
    }
}
