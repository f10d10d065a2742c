/*
 * Frames a message as a fixed 16-byte header, an optional body and a one-byte terminator, and
 * splits received bytes back into those parts. encode joins the parts in that order, and decode
 * reads the body length from the header to find where the body ends and the terminator begins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Common;
namespace Protocol
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ByteFoot
    {
        /// <summary>
        /// 结束符
        /// </summary>
        public byte footByte { get; set; }
    }
    /// <summary>
    /// Byte流协议包（装包拆包用）
    /// </summary>
    public class BytePacket
    {
        public ByteHeader header;
        public ByteFoot foot;
        /// <summary>
        /// 包体
        /// </summary>
        public byte[] packetBody;
        /// <summary>
        /// 序列化(装包)
        /// </summary>
        public byte[] encode()
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(header.StructToBytes());
            if (packetBody != null)
            {
                bytes.AddRange(packetBody);
            }
            bytes.AddRange(foot.StructToBytes());
            return bytes.ToArray();
        }
        /// <summary>
        /// 反序列化(拆包)
        /// </summary>
        /// <param name="data">字节数组</param>
        public BytePacket decode(byte[] data)
        {
            BytePacket packet = new BytePacket();
            // The header is read from exactly the first 16 bytes, and its dataLength fixes the
            // body span; for example, dataLength 5 puts the body at bytes 16–20 and the terminator
            // at byte 21.
            packet.header = ByteHelper.BytesToStruct(data.Skip(0).Take(16).ToArray(), 16, typeof(ByteHeader)) as ByteHeader;
            if (packet.header.dataLength > 0)
            {
                packet.packetBody = data.Skip(16).Take(packet.header.dataLength).ToArray();
            }
            packet.foot = ByteHelper.BytesToStruct((data.Skip(16 + packet.header.dataLength).Take(1)).ToArray(), 1, typeof(ByteFoot)) as ByteFoot;
            return packet;
        }
    }
}
