/*
 * Encodes a list of user accounts as a two-byte count followed by one record per user: a
 * length-prefixed UTF-8 name, a login-state byte and a login-mode byte. userNumber is recomputed
 * from users on each call, so a value set beforehand is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;

namespace Protocol
{
    public class Protocol0005 : Protocol
    {
        /// <summary>
        /// 用户账户数量
        /// </summary>
        public ushort userNumber { get; set; }
        /// <summary>
        /// 用户账户列表
        /// </summary>
        public List<UserState> users { get; set; }

        public Protocol0005()
        {
            cmd = 0x05;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            // Convert.ToUInt16 throws OverflowException above 65535 users rather than wrapping.
            userNumber = Convert.ToUInt16(users.Count());
            protocolList.AddRange(BitConverter.GetBytes(userNumber));
            foreach(UserState item in users)
            {
                byte[] userNameByte = Encoding.UTF8.GetBytes(item.userName);
                // A two-letter ASCII name gives the prefix 02 00 and then its two bytes, so that
                // record is six bytes with both flags.
                ushort length = (ushort)userNameByte.Length;
                protocolList.AddRange(BitConverter.GetBytes(length));
                protocolList.AddRange(userNameByte);
                protocolList.Add(item.loginState);
                protocolList.Add(item.loginMode);
            }
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
