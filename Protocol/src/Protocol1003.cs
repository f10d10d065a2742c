/*
 * Encodes a login result for a user: one result byte, then the user name as a two-byte UTF-8
 * length followed by its bytes. A name "ab" gives five bytes: the result, 02 00, then the two
 * letters, on a little-endian machine. userName must be non-null, and userNameLength is refreshed
 * on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Protocol
{
    public class Protocol1003 : Protocol
    {
        /// <summary>
        /// 登录结果
        /// </summary>
        public byte loginResult { get; set; }
        /// <summary>
        /// 用户名长度
        /// </summary>
        public ushort userNameLength { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }

        public Protocol1003()
        {
            cmd = 0x1003;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            //服务端返回结果
            protocolList.Add(loginResult);
            byte[] userNameBytes = Encoding.UTF8.GetBytes(userName);
            userNameLength = (ushort)userNameBytes.Length;
            protocolList.AddRange(BitConverter.GetBytes(userNameLength));
            protocolList.AddRange(userNameBytes);
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
