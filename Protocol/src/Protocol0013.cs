/*
 * Login reply 0x0013, encoded as one success byte followed by the user info as UTF-8 text with no
 * length prefix; decode reads nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Protocol
{
    /// <summary>
    /// OA登录应答（服务端->客户端）
    /// </summary>
    public class Protocol0013 : Protocol
    {
        public byte success { get; set; }
        /// <summary>
        /// 用户信息
        /// </summary>
        public string userInfo { get; set; }
        public Protocol0013()
        {
            this.cmd = 0x0013; this.ack = 0xff;
        }
        public override byte[] encode()
        {
            List<byte> data = new List<byte>();
            data.Add(this.success);
            // userInfo must not be null, since Encoding.GetBytes throws on a null string; for
            // example, success 1 with "ab" yields bytes 01 61 62.
            data.AddRange(Encoding.UTF8.GetBytes(this.userInfo));
            return data.ToArray();
        }
        public override void decode(byte[] data)
        {
        }
    }
}
