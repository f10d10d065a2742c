using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Cache;
using Communication;
using Protocol;
using Xunit;
using static Tests.ProtocolTests;

namespace Tests
{
    /// <summary>
    /// A client speaking frames to the server that Program.Main started.
    /// </summary>
    public class Client : IDisposable
    {
        /// <summary>
        /// Ids are drawn with Interlocked.Increment, so clients on any thread get distinct session
        /// and byte ids.
        /// </summary>
        private static int nextId = 40000;
        private readonly TcpClient tcp;
        private readonly NetworkStream stream;

        public Client()
        {
            // A read that waits more than 8 seconds throws, so a missing reply fails the test
            // instead of hanging it.
            tcp = new TcpClient("127.0.0.1", 18101) { ReceiveTimeout = 8000 };
            stream = tcp.GetStream();
        }

        public static ushort NewId()
        {
            return (ushort)Interlocked.Increment(ref nextId);
        }

        /// <summary>
        /// The defaults describe a single-part frame with ack 0xFF; dataLength is taken from the
        /// body.
        /// </summary>
        public void Frame(ushort cmd, byte[] body, ushort sessionId, uint byteId, ushort msgCount = 1, ushort msgIndex = 0, byte ack = 0xFF)
        {
            var header = new ByteHeader { cmd = cmd, ack = ack, byteId = byteId, sessionId = sessionId, msgCount = msgCount, msgIndex = msgIndex, dataLength = (ushort)body.Length };
            byte[] frame = new BytePacket { header = header, packetBody = body, foot = new ByteFoot { footByte = 0xFF } }.encode();
            stream.Write(frame, 0, frame.Length);
        }

        public ushort Send(ushort cmd, byte[] body)
        {
            ushort id = NewId();
            // A single-frame request uses the same new id as both session id and byte id.
            Frame(cmd, body, id, id);
            return id;
        }

        public BytePacket ReadFrame()
        {
            // Bytes 14 and 15 of the header hold the body length; the body and one foot byte
            // follow.
            byte[] header = Read(16);
            byte[] rest = Read(BitConverter.ToUInt16(header, 14) + 1);
            return new BytePacket().decode(header.Concat(rest).ToArray());
        }

        private byte[] Read(int count)
        {
            // NetworkStream.Read may return fewer bytes than asked, so this loops until count
            // bytes arrive. A return of 0 means the server closed the connection.
            byte[] buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int n = stream.Read(buffer, offset, count - offset);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                offset += n;
            }
            return buffer;
        }

        /// <summary>
        /// The server's next message joined from its frames, each acknowledged; the server's own
        /// acknowledgements are passed over.
        /// </summary>
        public (ushort cmd, byte[] body, List<BytePacket> frames) Next(ushort cmd)
        {
            var frames = new List<BytePacket>();
            while (true)
            {
                BytePacket f = ReadFrame();
                // Frames with ack 0x00 are skipped, except command 0x1001, the heartbeat reply,
                // which this condition lets through.
                if (f.header.ack == 0x00 && f.header.cmd != 0x1001)
                {
                    continue;
                }
                if (f.header.ack == 0xFF)
                {
                    // Every 0xFF frame is acknowledged, including frames of other commands, since
                    // unacknowledged replies are sent again.
                    Frame(f.header.cmd, new byte[0], f.header.sessionId, f.header.byteId, f.header.msgCount, f.header.msgIndex, 0x00);
                }
                if (f.header.cmd != cmd)
                {
                    continue;
                }
                frames.Add(f);
                // The message is complete once as many frames have been gathered as msgCount says:
                // three for a 0x0109 reply split into three frames.
                if (frames.Count == f.header.msgCount)
                {
                    byte[] body = frames.OrderBy(x => x.header.msgIndex).SelectMany(x => x.packetBody ?? new byte[0]).ToArray();
                    return (cmd, body, frames);
                }
            }
        }

        /// <summary>
        /// Unlike Next, this sends no acknowledgements; it only skips 0x00 frames other than
        /// 0x1001.
        /// </summary>
        public BytePacket ReadFrameSkippingAcks()
        {
            BytePacket f;
            do
            {
                f = ReadFrame();
            }
            while (f.header.ack == 0x00 && f.header.cmd != 0x1001);
            return f;
        }

        public void Login(string userName, string pwd)
        {
            Send(0x0002, Str(userName).Concat(Str(pwd)).ToArray());
            // The first body byte of the 0x0003 reply is the login result, and 255 means success.
            Assert.Equal(255, Next(0x0003).body[0]);
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }

    public class ServerTests
    {
        public ServerTests()
        {
            TestServer.Start();
        }

        static byte[] Message(string sender, string receiverOrGroup, string text, bool group = false)
        {
            // A group message carries a four-byte group id where a direct message carries the
            // receiver name string.
            byte[] to = group ? BitConverter.GetBytes(uint.Parse(receiverOrGroup)) : Str(receiverOrGroup);
            return Guid.NewGuid().ToByteArray().Concat(Str(sender)).Concat(to).Concat(BitConverter.GetBytes(1700000000u))
                .Concat(new byte[] { 1 }).Concat(Encoding.UTF8.GetBytes("[{\"content\":\"" + text + "\"}]")).ToArray();
        }

        static bool Eventually(Func<bool> condition)
        {
            // Polls up to 50 times, 100 ms apart, then checks the condition once more to give the
            // result.
            for (int i = 0; i < 50 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void MessageReachesReceiverAndRtx()
        {
            TestServer.RtxUser(out StreamReader rtxLines);
            using var alice = new Client();
            using var bob = new Client();
            alice.Login("alice", "a123");
            bob.Login("bob", "b123");
            alice.Send(0x0108, Message("alice", "bob", "你好"));
            var m = new Protocol0108();
            m.decode(bob.Next(0x0109).body);
            Assert.Equal("alice", m.sendUserName);
            Assert.Equal("bob", m.receiveUserName);
            Assert.Equal("你好", m.msg.Single().content);
            // The same message is also written to every RTX line connection in the form msg FROM
            // TO TEXT.
            Assert.Equal("msg alice bob 你好", rtxLines.ReadLine());
        }

        [Fact]
        public void GroupMessageReachesTheOtherMembers()
        {
            TestServer.RtxUser(out StreamReader rtxLines);
            using var alice = new Client();
            using var bob = new Client();
            alice.Login("alice", "a123");
            bob.Login("bob", "b123");
            alice.Send(0xA108, Message("alice", "1", "开会", true));
            var m = new ProtocolA108();
            m.decode(bob.Next(0xA109).body);
            Assert.Equal("alice", m.sendUserName);
            Assert.Equal(1u, m.groupId);
            Assert.Equal("开会", m.msg.Single().content);
            // The RTX relay names the group's other members, separated by ';', and leaves out the
            // sender.
            Assert.Equal("msg alice bob;carol 开会", rtxLines.ReadLine());
            // alice is the sender: her next message is the heartbeat's reply, not the A109.
            alice.Send(0x1000, new byte[0]);
            // The heartbeat reply arriving next shows that alice received no 0xA109 for her own
            // message.
            Assert.Equal(0x1001, alice.ReadFrameSkippingAcks().header.cmd);
        }

        [Fact]
        public void HeartbeatAnswersAndAnUnknownCommandIsIgnored()
        {
            using var client = new Client();
            // Even an unknown command is acknowledged with its own session id and ack 0x00. No
            // reply follows, so the next frame after the heartbeat is 0x1001.
            ushort unknown = client.Send(0x7777, new byte[] { 1, 2 });
            BytePacket ack = client.ReadFrame();
            Assert.Equal(unknown, ack.header.sessionId);
            Assert.Equal(0x00, ack.header.ack);
            client.Send(0x1000, new byte[0]);
            Assert.Equal(0x1001, client.ReadFrameSkippingAcks().header.cmd);
        }

        [Fact]
        public void TokenLogin1002BindsTheConnection()
        {
            StreamWriter rtx = TestServer.RtxUser(out _);
            var client = new Client();
            // 0x1002 binds the connection to a user name sent without a password.
            client.Send(0x1002, Str("dave"));
            byte[] reply = client.Next(0x1003).body;
            Assert.Equal(255, reply[0]);
            // The reply holds the result in byte 0, then the user name as a length-prefixed string
            // starting at byte 1.
            Assert.Equal("dave", Encoding.UTF8.GetString(reply, 3, BitConverter.ToUInt16(reply, 1)));
            // An RTX message for dave now reaches this connection.
            rtx.WriteLine("msg bob dave hi");
            var m = new Protocol0108();
            m.decode(client.Next(0x0109).body);
            Assert.Equal("bob", m.sendUserName);
            Assert.Equal("hi", m.msg.Single().content);

            // The client is closed explicitly so that the test can wait until ConnectCache holds
            // no connection for dave.
            client.Dispose();
            Assert.True(Eventually(() => !ConnectCache.globalConnectCache().getConnects(x => x.userName == "dave").Any()));
        }

        [Fact]
        public void RtxLinesReachClients()
        {
            StreamWriter rtx = TestServer.RtxUser(out _);
            using var alice = new Client();
            using var carol = new Client();
            alice.Login("alice", "a123");
            carol.Login("carol", "c-ad");

            // 1000 characters of 3 bytes each make 3000 bytes of text, more than fits in frames of
            // at most 1024 body bytes; the reply comes as three frames with one session id and
            // three byte ids.
            string longText = new string('长', 1000);
            rtx.WriteLine("msg bob alice " + longText);
            var reply = alice.Next(0x0109);
            Assert.Equal(3, reply.frames.Count);
            Assert.Single(reply.frames.Select(x => x.header.sessionId).Distinct());
            Assert.Equal(3, reply.frames.Select(x => x.header.byteId).Distinct().Count());
            Assert.All(reply.frames, x => Assert.True(x.header.dataLength <= 1024));
            var m = new Protocol0108();
            m.decode(reply.body);
            Assert.Equal(longText, m.msg.Single().content);

            // A group line for group 1 reaches carol, a member, as 0xA109.
            rtx.WriteLine("group bob 1 午饭");
            var g = new ProtocolA108();
            g.decode(carol.Next(0xA109).body);
            Assert.Equal("bob", g.sendUserName);
            Assert.Equal(1u, g.groupId);
            Assert.Equal("午饭", g.msg.Single().content);

            rtx.WriteLine("state erin away");
            foreach (Client client in new[] { alice, carol })
            {
                byte[] state;
                do
                {
                    // State pushes for other users, left over from earlier tests, are passed over
                    // until one names erin.
                    state = client.Next(0x0005).body;
                }
                while (Encoding.UTF8.GetString(state, 4, BitConverter.ToUInt16(state, 2)) != "erin");
                // A 0x0005 push is a two-byte count, a two-byte name length, the name, and then
                // one byte of state and one of login mode. For "erin" the state 2 (away) and mode
                // 0x10 sit at offsets 8 and 9.
                Assert.Equal(1, BitConverter.ToUInt16(state, 0));
                Assert.Equal(new byte[] { 2, 0x10 }, state.Skip(8).ToArray());
            }
        }

        [Fact]
        public void SplitRequestIsAcknowledgedAndAnsweredOnceWhole()
        {
            using var client = new Client();
            byte[] body = Str("alice");
            ushort session = Client.NewId();
            // The second part, index 1, is sent first. The split after 3 bytes cuts inside the
            // string, after its two-byte length and the first letter. Both parts share the session
            // id but have their own byte ids.
            client.Frame(0x0008, body.Skip(3).ToArray(), session, Client.NewId(), 2, 1);
            client.Frame(0x0008, body.Take(3).ToArray(), session, Client.NewId(), 2, 0);
            // Each part is acknowledged on its own before the reply is sent.
            Assert.Equal(0x00, client.ReadFrame().header.ack);
            Assert.Equal(0x00, client.ReadFrame().header.ack);
            var reply = client.Next(0x0009);
            Assert.Equal("alice", Encoding.UTF8.GetString(reply.body, 12, 5));
            ushort replySession = reply.frames[0].header.sessionId;
            var sendCache = SendCache.globalSendCache();
            // Once Next has acknowledged every reply frame, the send cache empties for that
            // session. The cache object is locked while it is read.
            Assert.True(Eventually(() => { lock (sendCache) { return sendCache.getSendObject(replySession).Count == 0; } }));

            // The heartbeat reply coming next shows that the reassembled request was answered only
            // once.
            client.Send(0x1000, new byte[0]);
            Assert.Equal(0x1001, client.ReadFrameSkippingAcks().header.cmd);
        }

        [Fact]
        public void UnacknowledgedReplyIsWrittenAgainThenDropped()
        {
            using var client = new Client();
            client.Send(0x0016, BitConverter.GetBytes(2u));
            // The first frame is the acknowledgement of the request. The reply frames after it are
            // read but never acknowledged.
            client.ReadFrame();
            var copies = new List<BytePacket>();
            for (int i = 0; i < 4; i++)
            {
                copies.Add(client.ReadFrame());
            }
            Assert.All(copies, x => Assert.Equal(0x17, x.header.cmd));
            // All four copies carry the same byte id: the first send of the reply followed by its
            // repeats.
            Assert.Single(copies.Select(x => x.header.byteId).Distinct());
            var sendCache = SendCache.globalSendCache();
            // After the repeats the reply is dropped from the send cache even though it was never
            // acknowledged.
            Assert.True(Eventually(() => { lock (sendCache) { return sendCache.getSendObject(copies[0].header.sessionId).Count == 0; } }));
        }
    }
}
