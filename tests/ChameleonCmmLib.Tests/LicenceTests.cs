using System.Net.Sockets;
using Lgs.Licensing.Clm;
using Xunit;

namespace ChameleonCmmLib.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void LicenceIsRefused()
        {
            Assert.False(BririVo.BririVo.IsValidEnvironment());
            using (ClmFactory factory = new ClmFactory())
            {
                Assert.False(BririVo.BririVo.IsValidLicense(factory, "LKEMU_App.Base"));
            }
        }

        [Fact]
        public void StartStopsWhenRefused()
        {
            int appPort = Rig.FreePort();
            Assert.Equal(1, LkEmuApp.Program.Main(new[] { "127.0.0.1", appPort.ToString(), "127.0.0.1", Rig.FreePort().ToString() }));
            // Nothing listens on the application port, so connecting fails: the refused start
            // opened no listener.
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", appPort));
        }
    }
}
