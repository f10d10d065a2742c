/*
 * Checks byte framing and request decoding without a server. A frame built from a reply is encoded
 * and decoded back field by field, and ProtocolFactory turns raw bodies into typed requests. The
 * assembly attribute below turns off parallel runs for every test class, because the tests share
 * the global caches, the config file and the databases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Protocol;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// A length-prefixed UTF-8 string, as the requests carry them.
        /// </summary>
        public static byte[] Str(string s)
        {
            // The two-byte prefix counts UTF-8 bytes, not characters: a two-character Chinese
            // password gives 6 bytes and the prefix 6, 0.
            byte[] b = Encoding.UTF8.GetBytes(s);
            return BitConverter.GetBytes((ushort)b.Length).Concat(b).ToArray();
        }

        [Fact]
        public void FrameEncodesAndDecodesBack()
        {
            var p = new Protocol1003 { userName = "张三" };
            byte[] body = p.encode();
            var header = p.createByteHeader();
            // dataLength is set by hand to the body's size before encoding.
            header.dataLength = (ushort)body.Length;
            var packet = new BytePacket { header = header, packetBody = body, foot = p.createByteFoot() };
            byte[] frame = packet.encode();

            // A frame is a 16-byte header, then the body, then one foot byte.
            Assert.Equal(16 + body.Length + 1, frame.Length);
            // Command 0x1003 sits little-endian in bytes 1 and 2, low byte first.
            Assert.Equal(0x03, frame[1]);
            Assert.Equal(0x10, frame[2]);
            Assert.Equal(0xFF, frame[3]);
            Assert.Equal(0xFF, frame[frame.Length - 1]);
            var back = new BytePacket().decode(frame);
            Assert.Equal(header.cmd, back.header.cmd);
            Assert.Equal(header.byteId, back.header.byteId);
            Assert.Equal(header.sessionId, back.header.sessionId);
            Assert.Equal(header.dataLength, back.header.dataLength);
            Assert.Equal(body, back.packetBody);
            Assert.Equal(0xFF, back.foot.footByte);
            // Each createByteHeader call gives a different sessionId.
            Assert.NotEqual(header.sessionId, p.createByteHeader().sessionId);
            Assert.Equal(0x0021, new Protocol0021().createByteHeader().cmd);
        }

        [Fact]
        public void FactoryDecodesEachRequest()
        {
            var factory = new ProtocolFactory();
            var login = (Protocol0002)factory.encodeProtocol(Str("alice").Concat(Str("密码")).ToArray(), 0x0002, 0xFF);
            Assert.Equal("alice", login.userName);
            Assert.Equal("密码", login.pwd);
            Assert.IsType<Protocol0004>(factory.encodeProtocol(new byte[0], 0x0004, 0xFF));
            Assert.IsType<Protocol1000>(factory.encodeProtocol(new byte[0], 0x1000, 0xFF));
            Assert.Equal("bob", ((Protocol1002)factory.encodeProtocol(Str("bob"), 0x1002, 0xFF)).userName);
            Assert.Equal("组", ((ProtocolA004)factory.encodeProtocol(Str("组"), 0xA004, 0xFF)).groupName);

            Guid id = Guid.NewGuid();
            // A 0x0108 body is a 16-byte message GUID, the sender and receiver strings, a
            // four-byte send time, a one-byte message type, and then a JSON array of message items
            // running to the end with no length prefix.
            byte[] body = id.ToByteArray().Concat(Str("alice")).Concat(Str("bob")).Concat(BitConverter.GetBytes(1234u))
                .Concat(new byte[] { 1 }).Concat(Encoding.UTF8.GetBytes("[{\"content\":\"hi\"}]")).ToArray();
            var m = (Protocol0108)factory.encodeProtocol(body, 0x0108, 0xFF);
            Assert.Equal(id, m.msgId);
            Assert.Equal("alice", m.sendUserName);
            Assert.Equal("bob", m.receiveUserName);
            Assert.Equal(1234u, m.sendTime);
            Assert.Equal(1, m.messageType);
            Assert.Equal("hi", m.msg.Single().content);

            // An unknown command yields null rather than an exception.
            Assert.Null(factory.encodeProtocol(new byte[0], 0x7777, 0xFF));
        }
    }
}
