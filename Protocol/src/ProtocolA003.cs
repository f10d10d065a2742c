/*
 * Encodes a group's member list: the four-byte group id, a two-byte member count, then per member
 * a length-prefixed user name, a length-prefixed nickname and four single bytes. Those bytes are
 * login state, login mode, gender and member attribute. The computed name lengths are written back
 * into each GroupMember item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;

namespace Protocol
{
    public class ProtocolA003 : Protocol
    {
        /// <summary>
        /// 群身份标识ID
        /// </summary>
        public uint groupId { get; set; }
        /// <summary>
        /// 群成员数量
        /// </summary>
        public ushort memberNumber { get; set; }
        /// <summary>
        /// 群成员信息
        /// </summary>
        public List<GroupMember> membInfo { get; set; }

        public ProtocolA003()
        {
            cmd = 0xA003;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolByte = new List<byte>();

            //群账号ID
            protocolByte.AddRange(BitConverter.GetBytes(groupId));

            //群成员数量
            protocolByte.AddRange(BitConverter.GetBytes(memberNumber));

            // A member with user name "al" and nickname "A" takes 2 + 2 + 2 + 1 + 4 = 11 bytes: 02
            // 00 and two letters, 01 00 and one letter, then the four flag bytes.
            foreach (var item in membInfo)
            {
                //用户名长度
                byte[] userNameBytes = Encoding.UTF8.GetBytes(item.userName);
                item.userNameLength = (ushort)userNameBytes.Length;
                protocolByte.AddRange(BitConverter.GetBytes(item.userNameLength));
                //用户名
                protocolByte.AddRange(userNameBytes);

                //昵称长度
                byte[] nameBytes = Encoding.UTF8.GetBytes(item.name);
                item.nameLength = (ushort)nameBytes.Length;
                protocolByte.AddRange(BitConverter.GetBytes(item.nameLength));
                //昵称
                protocolByte.AddRange(nameBytes);

                //用户登录状态
                protocolByte.Add(item.userState);
                //登录方式
                protocolByte.Add(item.logonMode);
                //性别
                protocolByte.Add(item.gender);
                //群成员属性
                protocolByte.Add(item.memberAttribute);
            }
            return protocolByte.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
