namespace ChameleonCmmLib.Comms
{
    /// <summary>
    /// One packet received, ending with the delimiter that closed it.
    /// </summary>
    public class TcpPacketIn
    {
        public TcpPacketIn(string packet)
        {
            Packet = packet;
        }
        public string Packet { get; private set; }
    }
}
