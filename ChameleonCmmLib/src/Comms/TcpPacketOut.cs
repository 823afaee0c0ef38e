namespace ChameleonCmmLib.Comms
{
    /// <summary>
    /// Text to send as it is.
    /// </summary>
    public class TcpPacketOut
    {
        public TcpPacketOut(string packet)
        {
            Packet = packet;
        }
        public string Packet { get; private set; }
    }
}
