/*
 * Decodes a token login body into a user name, read as a 2-byte machine-order length followed by
 * that many UTF-8 bytes.
 */
using System;
using System.Linq;
using System.Text;

namespace Protocol
{
    /// <summary>
    /// 令牌登录（客户端->服务端）: the user name, length-prefixed.
    /// </summary>
    public class Protocol1002 : Protocol
    {
        public ushort userNameLength { get; set; }
        public string userName { get; set; }

        public Protocol1002()
        {
            cmd = 0x1002;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            userNameLength = BitConverter.ToUInt16(data.Skip(0).Take(2).ToArray(), 0);
            // Take stops at the end of the data, so a length larger than the bytes present yields
            // a shorter name.
            userName = Encoding.UTF8.GetString(data.Skip(2).Take(userNameLength).ToArray());
        }
    }
}
