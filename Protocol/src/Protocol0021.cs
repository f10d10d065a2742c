/*
 * Timeout notice 0x0021, encoded as one success byte followed by the message text in UTF-8; decode
 * reads nothing.
 */
using System.Collections.Generic;
using System.Text;

namespace Protocol
{
    /// <summary>
    /// 服务端通知用户超时（服务端->客户端）
    /// </summary>
    public class Protocol0021 : Protocol
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public byte success { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string msg { get; set; }
        public Protocol0021()
        {
            this.cmd = 0x0021; this.ack = 0xff;
        }
        /// <summary>
        /// 序列化
        /// </summary>
        public override byte[] encode()
        {
            List<byte> data = new List<byte>();
            data.Add(this.success);
            // The text runs to the end of the body with no length prefix, so a reader takes
            // everything after byte 0. msg must be non-null, because Encoding.GetBytes throws on
            // null.
            data.AddRange(System.Text.Encoding.UTF8.GetBytes(this.msg));
            return data.ToArray();
        }
        public override void decode(byte[] data)
        {
        }
    }
}
