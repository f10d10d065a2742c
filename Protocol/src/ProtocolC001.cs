/*
 * Encodes a list of full user records: a two-byte count, then per user a length-prefixed user name
 * and nickname, the account version, and four single bytes. Those bytes are login state, login
 * mode, auth type and gender, followed by a length-prefixed userInfo. Each computed length is
 * written back into the User item. userNumber is sent as set and is not recounted from userList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;

namespace Protocol
{
    public class ProtocolC001 : Protocol
    {
        /// <summary>
        /// 用户数量
        /// </summary>
        public ushort userNumber { get; set; }
        /// <summary>
        /// 用户信息
        /// </summary>
        public List<User> userList { get; set; }

        public ProtocolC001()
        {
            cmd = 0xC001;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();

            protocolList.AddRange(BitConverter.GetBytes(userNumber));

            // userName and realName must be non-null, since only userInfo has a null fallback.
            foreach (var item in userList)
            {
                //用户名长度  
                byte[] userNameBytes = Encoding.UTF8.GetBytes(item.userName);
                item.userNameLength = (ushort)userNameBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(item.userNameLength));
                //用户名
                protocolList.AddRange(userNameBytes);

                //昵称长度
                byte[] realNameBytes = Encoding.UTF8.GetBytes(item.realName);
                item.realNameLength = (ushort)realNameBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(item.realNameLength));
                //昵称
                protocolList.AddRange(realNameBytes);

                //用户账户版本信息
                protocolList.AddRange(BitConverter.GetBytes(item.userVer));

                //登录状态
                protocolList.Add(item.loginState);

                //登录方式
                protocolList.Add(item.loginMode);

                //授权方式
                protocolList.Add(item.authType);

                //性别
                protocolList.Add(item.gender);

                //用户信息长度
                if (item.userInfo != null)
                {
                    // For example, a two-letter ASCII userInfo adds 02 00 followed by its two
                    // bytes.
                    byte[] userInfoBytes = Encoding.UTF8.GetBytes(item.userInfo);
                    item.userInfoLength = (ushort)userInfoBytes.Length;
                    protocolList.AddRange(BitConverter.GetBytes(item.userInfoLength));
                    //用户信息
                    protocolList.AddRange(userInfoBytes);
                }
                else
                {
                    // A null userInfo is sent as a zero length with no text, so the next record
                    // still lines up.
                    protocolList.AddRange(BitConverter.GetBytes((ushort)0));
                }
            }
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
