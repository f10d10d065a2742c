/*
 * End-chat request 0xA010, whose group id is read from the first four body bytes in the machine's
 * byte order; encode returns null.
 */
using System;
using System.Linq;
namespace Protocol
{
    /// <summary>
    /// 结束聊天请求（客户端至服务端）
    /// </summary>
    public class ProtocolA010 : Protocol
    {
        public UInt32 groupId { get; set; }
        public ProtocolA010()
        {
            this.cmd = 0xA010; this.ack = 0xff; 
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            groupId = BitConverter.ToUInt32(data.Skip(index).Take(4).ToArray(), 0);
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
