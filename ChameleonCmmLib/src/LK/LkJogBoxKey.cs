using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// Server-side wrapper for a jog box key the controller reports. No packet asks for it; the
    /// reply carries the position read with the key.
    /// </summary>
    public class LkJogBoxKey : JogBoxKey, IChmlnServerMessage
    {
        public LkJogBoxKey() : base() { }
        public LkJogBoxKey(JogBoxKey msg) : base(msg) { }
        public IChmlnServerMessage Clone() { return new LkJogBoxKey(this); }
        public bool IsMyMessage(string rawCmdString) { return false; }
        public bool UnpackRawAppInput() { return true; }
        public string PackRawOutput2App()
        {
            return RawAppResponseString = LkReply.PackPosition(RawAppCmdString, ReadPosition);
        }
    }
}
