/*
 * Drives an LkServer directly, without sockets: Rig builds the packets that go in through
 * ProcessAppCmd, replies are read out of AppQueue, and controller results are fed back with
 * SendResponse. The tests pin reply order across "G" polls, where a parsed body ends, and how a
 * clear drops a waiting take-hit request.
 */
using System.Linq;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.LK;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;
using Xunit;

namespace ChameleonCmmLib.Tests
{
    /// <summary>
    /// LkServer's rules, fed through ProcessAppCmd and SendResponse.
    /// </summary>
    public class LkServerTests
    {
        private static string[] Out(LkServer s)
        {
            string[] packets = s.AppQueue.Select(m => m.RawAppResponseString).ToArray();
            // Clearing after the read makes each call return only the packets queued since the
            // previous call.
            s.AppQueue.Clear();
            return packets;
        }

        [Fact]
        public void QueuedRepliesLeaveOnePerPollInOrder()
        {
            LkServer s = new LkServer();
            string home = Rig.Packet("0001", "4028", ""), move = Rig.Packet("0002", "5400", Rig.Xyz(1, 2, 3));
            s.ProcessAppCmd(home);
            s.ProcessAppCmd(move);
            // Each command is acked at once with 8001 under its own counter, before any controller
            // result exists.
            Assert.Equal(new[] { Rig.Packet("0001", "8001", ""), Rig.Packet("0002", "8001", "") }, Out(s));
            foreach (IChmlnMessage m in s.ClientQueue.ToList()) s.SendResponse(m);
            Assert.Empty(Out(s));
            // Queued replies leave one per "G" poll, in the order the commands came.
            s.ProcessAppCmd("G");
            Assert.Equal(new[] { Rig.PositionReply("0001", 0, 0, 0) }, Out(s));
            s.ProcessAppCmd("G");
            // This extra "G" finds nothing queued and adds no packet, so one reply is seen for two
            // polls.
            s.ProcessAppCmd("G");
            Assert.Equal(new[] { Rig.PositionReply("0002", 1, 2, 3) }, Out(s));
            // A response whose RawAppCmdString is the home packet is answered straight away under
            // counter 0001, without a poll.
            s.SendResponse(new LkHome(new Home()) { RawAppCmdString = home });
            Assert.Equal(new[] { Rig.PositionReply("0001", 0, 0, 0) }, Out(s));
        }

        [Fact]
        public void ParsedBodyEndsBeforeTheChecksum()
        {
            Assert.Equal(Rig.Xyz(1, 2, 3), LkUtil.ParseLkStr(Rig.Packet("0001", "5400", Rig.Xyz(1, 2, 3))).MsgBody);
            LkParsedMessage param = LkUtil.ParseLkStr(Rig.Packet("0002", "6002", "1000" + Rig.Hex(2.5)));
            Assert.Equal("1000", param.ConfigId);
            Assert.Equal(Rig.Hex(2.5), param.MsgBody);
        }

        [Fact]
        public void ClearErrorDropsAWaitingTakeHitRequest()
        {
            LkServer s = new LkServer();
            s.ProcessAppCmd(Rig.Packet("0001", "6000", ""));
            s.SendResponse(s.ClientQueue[0]);
            s.ProcessAppCmd(Rig.Packet("0002", "FFFF", ""));
            Assert.Single(s.ClientQueue);
            string clear = Rig.Packet("0003", "8001", "");
            s.ProcessAppCmd(clear);
            Out(s);
            s.SendResponse(new Measure(new Point(0, 0, 0)) { IsUnsolicited = true });
            // The unsolicited hit goes out as 0002 under the clear's counter 0003: the zero point,
            // then sixteen zero digits.
            Assert.Equal(new[] { Rig.Packet("0003", "0002", Rig.Xyz(0, 0, 0) + "0000000000000000") }, Out(s));
        }
    }
}
