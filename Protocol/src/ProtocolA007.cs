/*
 * Reply 0xA007 to a chat request, encoded as one state byte followed by the UTF-8 description
 * filling the rest of the body; decode reads nothing, and describe must be non-null for encoding.
 */
using System.Collections.Generic;
using Common;
using System.Text;
namespace Protocol
{
    /// <summary>
    /// 应答发起聊天请求
    /// 状态标记（固定1字节）+描述（UTF-8）
    /// </summary>
    public class ProtocolA007 : Protocol
    {
        public byte state { get; set; }
        public string describe { get; set; }
        public ProtocolA007()
        {
            this.cmd = 0xA007; this.ack = 0xff;
        }
        public override byte[] encode()
        {
            List<byte> data = new List<byte>();
            data.Add(this.state);
            data.AddRange(Encoding.UTF8.GetBytes(this.describe));
            return data.ToArray();
        }
        public override void decode(byte[] data)
        {
        }
    }
}
