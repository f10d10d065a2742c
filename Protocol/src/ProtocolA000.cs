/*
 * Parses a request holding one account name: a two-byte length read with BitConverter, then that
 * many bytes decoded as UTF-8. encode returns null, so this type only reads.
 */
using System;
using System.Linq;
using System.Text;

namespace Protocol
{
    public class ProtocolA000 : Protocol
    {
        /// <summary>
        /// 用户账号长度
        /// </summary>
        public ushort userNameLength { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string userName { get; set; }

        public ProtocolA000()
        {
            cmd = 0xA000;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            int startIndex = 0;
            //获取用户名长度
            userNameLength = BitConverter.ToUInt16(data.Skip(startIndex).Take(2).ToArray(), 0);
            // If the data holds fewer bytes than the length says, Take returns what remains and
            // the name comes out short instead of failing. Fewer than two bytes in total makes
            // ToUInt16 throw.
            startIndex += 2;
            //获取用户名
            userName = Encoding.UTF8.GetString(data.Skip(startIndex).Take(userNameLength).ToArray());
        }

        public override byte[] encode()
        {
            return null;
        }
    }
}
