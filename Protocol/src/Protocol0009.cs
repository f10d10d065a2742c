/*
 * Encodes one user's details after a list of department ids. The order is a two-byte count, the
 * four-byte ids, userName and name each length-prefixed, the version, four single-byte flags, and
 * finally userInfo as raw UTF-8 text. A null userName or name is sent as a zero length, and a null
 * userInfo adds nothing. The length properties are set by encode, not read by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;

namespace Protocol
{
    public class Protocol0009 : Protocol
    {
        /// <summary>
        /// 获取部门数量
        /// </summary>
        public ushort pDeptNumber { get; set; }
        /// <summary>
        /// 获取部门id
        /// </summary>
        public List<uint> pDeptIdList { get; set; }
        /// <summary>
        /// 获取用户名长度
        /// </summary>
        public ushort userNameLength { get; set; }
        /// <summary>
        /// 获取用户名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 获取昵称长度
        /// </summary>
        public ushort nameLength { get; set; }
        /// <summary>
        /// 获取昵称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 获取用户版本
        /// </summary>
        public ushort userVer { get; set; }
        /// <summary>
        /// 获取登录状态
        /// </summary>
        public byte loginState { get; set; }
        /// <summary>
        /// 获取登录方式
        /// </summary>
        public byte loginMode { get; set; }
        /// <summary>
        /// 获取授权方式
        /// </summary>
        public byte authType { get; set; }
        /// <summary>
        /// 获取性别
        /// </summary>
        public byte gender { get; set; }
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public string userInfo { get; set; }

        public Protocol0009()
        {
            cmd = 0x09;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            // pDeptNumber comes from the caller and is not checked against pDeptIdList.Count.
            // pDeptIdList must be non-null for the loop.
            protocolList.AddRange(BitConverter.GetBytes(pDeptNumber));
            foreach (uint item in pDeptIdList)
            {
                // Each id takes four bytes, so three departments add 12 bytes after the count.
                protocolList.AddRange(BitConverter.GetBytes(item));
            }
            // The null branch still writes 00 00, so the name field that follows stays aligned.
            if (userName != null)
            {
                byte[] userNameBytes = Encoding.UTF8.GetBytes(userName);
                userNameLength = (ushort)userNameBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(userNameLength));
                protocolList.AddRange(userNameBytes);
            }
            else
            {
                userNameLength = 0;
                protocolList.AddRange(BitConverter.GetBytes(userNameLength));
            }
            if (name != null)
            {
                byte[] nameBytes = Encoding.UTF8.GetBytes(name);
                nameLength = (ushort)nameBytes.Length;
                protocolList.AddRange(BitConverter.GetBytes(nameLength));
                protocolList.AddRange(nameBytes);
            }
            else
            {
                nameLength = 0;
                protocolList.AddRange(BitConverter.GetBytes(nameLength));
            }
            protocolList.AddRange(BitConverter.GetBytes(userVer));
            protocolList.Add(loginState);
            protocolList.Add(loginMode);
            protocolList.Add(authType);
            protocolList.Add(gender);
            // userInfo has no length prefix, so a reader can only take it as everything after the
            // gender byte; it has to stay the last field.
            if(userInfo != null)
            {
                byte[] userInfoBytes = Encoding.UTF8.GetBytes(userInfo);
                protocolList.AddRange(userInfoBytes);
            }
            // For one department, userName "bob", a null name and a null userInfo, the result is 2
            // + 4 + 2 + 3 + 2 + 2 + 4 = 19 bytes.
            return protocolList.ToArray();
            
        }

        public override void decode(byte[] data)
        {
        }
    }
}
