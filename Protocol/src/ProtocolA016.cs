/*
 * Leave-group request 0xA016: decode takes the group id from the first four body bytes, and encode
 * returns null.
 */
using System;
using System.Linq;
namespace Protocol
{
    /// <summary>
    /// 离开聊天群（客户端至服务端）
    /// 群id（固定4字节）
    /// </summary>
    public class ProtocolA016 : Protocol
    {
        public UInt32 groupId { get; set; }
        public ProtocolA016()
        {
            this.cmd = 0xA016; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            groupId = BitConverter.ToUInt32(data.Skip(0).Take(4).ToArray(), 0);
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
