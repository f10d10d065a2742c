/*
 * File transfer message 0xA00B, encoded as the file id's 16 Guid bytes, one state byte and then
 * the UTF-8 message to the end; decode reads nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace Protocol
{
    /// <summary>
    /// 传送文件（服务端至客户端）
    /// </summary>
    public class ProtocolA00B : Protocol
    {
        public Guid fileId { get; set; }
        public byte state { get; set; }
        public string msg { get; set; }
        public ProtocolA00B()
        {
            this.cmd = 0xA00B; this.ack = 0xff;
        }
        public override byte[] encode()
        {
            List<byte> data = new List<byte>();
            byte[] id = this.fileId.ToByteArray();
            data.AddRange(id);
            data.Add(this.state);
            // With an empty msg the body is exactly 17 bytes.
            data.AddRange(System.Text.Encoding.UTF8.GetBytes(this.msg));
            return data.ToArray();
        }
        public override void decode(byte[] data)
        {
        }
    }
}
