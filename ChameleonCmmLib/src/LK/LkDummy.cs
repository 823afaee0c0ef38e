using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Stands for a packet that no message claims. It is never sent to the controller and is
    /// answered with the position it was given.
    /// </summary>
    public class LkDummy : ChmlnMessage, IChmlnServerMessage
    {
        private IPosition currentPosition;
        public LkDummy(IPosition curPos) : base(ICmmMessageType.UNKNOWN)
        {
            currentPosition = curPos;
        }
        public IChmlnServerMessage Clone() { return new LkDummy(currentPosition); }
        public bool IsMyMessage(string rawCmdString) { return false; }
        public bool UnpackRawAppInput() { return true; }
        public string PackRawOutput2App()
        {
            return RawAppResponseString = LkReply.PackPosition(RawAppCmdString, currentPosition);
        }
    }
}
