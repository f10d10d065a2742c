/*
 * Encodes a department subtree reply: the parent department id and version, a counted list of
 * departments, then a counted list of users. Each text field goes out as a two-byte UTF-8 byte
 * count followed by the bytes. encode writes those counts back into the Dept and User items, so
 * the caller's list objects change as a side effect. decode only defers to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;

namespace Protocol
{
    public class Protocol0007 : Protocol
    {
        /// <summary>
        /// 上一级部门id
        /// </summary>
        public uint pDeptId { get; set; }
        /// <summary>
        /// 上一级部门版本
        /// </summary>
        public ushort pDeptVersion { get; set; }
        /// <summary>
        /// 获取部门信息数量
        /// </summary>
        public ushort deptNumber { get; set; }
        /// <summary>
        /// 获取部门信息
        /// </summary>
        public List<Dept> deptList { get; set; }
        /// <summary>
        /// 获取用户账户数量
        /// </summary>
        public ushort userNumer { get; set; }
        /// <summary>
        /// 用户账户信息
        /// </summary>
        public List<User> userList { get; set; }

        public Protocol0007()
        {
            cmd = 0x07;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            protocolList.AddRange(BitConverter.GetBytes(pDeptId));
            protocolList.AddRange(BitConverter.GetBytes(pDeptVersion));
            // deptNumber is written as the caller set it; encode does not recount deptList, so the
            // two must agree for a reader walking the records.
            protocolList.AddRange(BitConverter.GetBytes(deptNumber));
            // Each department record is its id, the name length, the name bytes, then the sort
            // value, with widths taken from the Dept field types by BitConverter.
            foreach (Dept item in deptList)
            {
                protocolList.AddRange(BitConverter.GetBytes(item.deptId));
                byte[] deptNameBytes = Encoding.UTF8.GetBytes(item.deptName);
                item.deptNameLength = (ushort)deptNameBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(item.deptNameLength));
                protocolList.AddRange(deptNameBytes);
                protocolList.AddRange(BitConverter.GetBytes(item.sort));
            }
            // userNumer is also sent as given rather than taken from userList.Count.
            protocolList.AddRange(BitConverter.GetBytes(userNumer));
            foreach (User item in userList)
            {
                // Each user record is userName, realName, userVer, four single bytes (login state,
                // login mode, auth type, gender), then userInfo. All three strings must be
                // non-null, because GetBytes throws on null and there is no zero-length fallback
                // here.
                byte[] userNameBytes = Encoding.UTF8.GetBytes(item.userName);
                item.userNameLength = (ushort)userNameBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(item.userNameLength));
                protocolList.AddRange(userNameBytes);
                byte[] realNameBytes = Encoding.UTF8.GetBytes(item.realName);
                item.realNameLength = (ushort)realNameBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(item.realNameLength));
                protocolList.AddRange(realNameBytes);
                protocolList.AddRange(BitConverter.GetBytes(item.userVer));
                protocolList.Add(item.loginState);
                protocolList.Add(item.loginMode);
                protocolList.Add(item.authType);
                protocolList.Add(item.gender);
                byte[] userInfoBytes = Encoding.UTF8.GetBytes(item.userInfo);
                item.userInfoLength = (ushort)userInfoBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(item.userInfoLength));
                protocolList.AddRange(userInfoBytes);
            }
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
            // No parsing is added here; the base class handles the data.
            base.decode(data);
        }
    }
}
