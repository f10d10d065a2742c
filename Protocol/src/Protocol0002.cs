/*
 * Decodes a login request body into a user name and a password, each read as a 2-byte length
 * followed by that many UTF-8 bytes.
 */
using System;
using System.Linq;
using System.Text;

namespace Protocol
{
    /// <summary>
    /// 登录请求（客户端->服务端）: user name and password, each length-prefixed.
    /// </summary>
    public class Protocol0002 : Protocol
    {
        public ushort userNameLength { get; set; }
        public string userName { get; set; }
        public ushort pwdLength { get; set; }
        public string pwd { get; set; }

        public Protocol0002()
        {
            cmd = 0x0002;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            int index = 0;
            // Lengths are read in machine order; on a little-endian machine the body 05 00 "alice"
            // 03 00 "pwd" gives "alice" and "pwd". ToUInt16 throws when fewer than two bytes
            // remain.
            userNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            userName = Encoding.UTF8.GetString(data.Skip(index).Take(userNameLength).ToArray());
            index += userNameLength;
            pwdLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            pwd = Encoding.UTF8.GetString(data.Skip(index).Take(pwdLength).ToArray());
        }
    }
}
