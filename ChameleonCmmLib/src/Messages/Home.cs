using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// Homes the machine and zeroes its coordinate system.
    /// </summary>
    public class Home : ChmlnMessage
    {
        public Home() : base(ICmmMessageType.HOME) { }
        public Home(Home msg) : base(msg) { }
    }
}
