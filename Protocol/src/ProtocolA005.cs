/*
 * Chat request 0xA005, encoded as a state byte, a group-type byte, a 4-byte group id and then the
 * message text; decode reads nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
namespace Protocol
{
    /// <summary>
    /// 发起聊天请求（服务端->客户端）
    ///状态标记（固定1字节）+聊天类型（固定1字节）+群id（固定4字节）+消息内容(UTF-8)长度）+消息内容(UTF-8)
    /// </summary>
    public class ProtocolA005 : Protocol
    {
        public byte state { get; set; }
        /// <summary>
        /// 0:个人 1:群
        /// </summary>
        public byte groupType { get; set; }
        /// <summary>
        /// 群id
        /// </summary>
        public uint groupId { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string msg { get; set; }
        public ProtocolA005()
        {
            this.cmd = 0xA005; this.ack = 0xff;
        }
        public override byte[] encode()
        {
           List<byte> data = new List<byte>();
            data.Add(this.state);
            data.Add(groupType);
            // BitConverter writes the id in the machine's byte order; for groupId 1 on a
            // little-endian host this adds 01 00 00 00, so the text always starts at offset 6.
            data.AddRange(BitConverter.GetBytes(this.groupId));
            // No length is written before the text. The text fills the rest of the body, and msg
            // must be non-null for GetBytes.
            data.AddRange(System.Text.Encoding.UTF8.GetBytes(this.msg));
            return data.ToArray();
        }
        public override void decode(byte[] data)
        {
            
        }
    }
}
