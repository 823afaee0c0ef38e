using System.Collections.Generic;

namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// Application-side handler: parses application packets into ClientQueue and puts the raw
    /// replies for the application on AppQueue.
    /// </summary>
    public interface IChmlnServer
    {
        IMachine Machine { get; }
        List<IChmlnMessage> AppQueue { get; }
        List<IChmlnMessage> ClientQueue { get; }
        bool ProcessAppCmd(string Input);
        bool SendResponse(IChmlnMessage msg);
        bool IdleLoop();
    }
}
