/*
 * Encodes a user-account query as a two-byte name length, the UTF-8 name, and a two-byte account
 * version. userNameLength is overwritten from the encoded name on every call, so any value set
 * beforehand is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Protocol
{
    public class Protocol0019 : Protocol
    {
        /// <summary>
        /// 用户名长度
        /// </summary>
        public ushort userNameLength { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 该用户账号版本
        /// </summary>
        public ushort userVersion { get; set; }

        public Protocol0019()
        {
            cmd = 0x19;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            // userName must not be null: there is no zero-length fallback here, and GetBytes
            // throws on null.
            byte[] userNameByte = Encoding.UTF8.GetBytes(userName);
            userNameLength = (ushort)userNameByte.Length;
            protocolList.AddRange(BitConverter.GetBytes(userNameLength));
            protocolList.AddRange(userNameByte);
            protocolList.AddRange(BitConverter.GetBytes(userVersion));
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
