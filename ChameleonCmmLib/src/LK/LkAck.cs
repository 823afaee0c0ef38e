using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// The acknowledgement (8001) sent at once for every accepted packet, with the packet's
    /// counter.
    /// </summary>
    public class LkAck : ChmlnMessage
    {
        public LkAck(string packet) : base(ICmmMessageType.UNKNOWN)
        {
            RawAppCmdString = packet;
            RawAppResponseString = LkUtil.PackLkAck(LkReply.Counter(packet));
        }
    }
}
