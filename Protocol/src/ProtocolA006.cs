/*
 * Online-list reply 0xA006: decode reads a 4-byte group id, a 2-byte user count and then that many
 * length-prefixed UTF-8 names into userList, while encode returns null. userNameLength and
 * userName hold only the last entry read.
 */
using System;
using System.Collections.Generic;
using Common;
using System.Text;
using System.Linq;
namespace Protocol
{
    /// <summary>
    /// 应答在线查询（服务端->客户端）
    /// 群id（固定4字节）+当前在线人数（固定2字节）+（用户名长（固定2字节）+用户名（不定长度））*在线人数
    /// </summary>
    public class ProtocolA006 : Protocol
    {
        public UInt32 groupId { get; set; }
        public UInt16 userCount { get; set; }
        public UInt16 userNameLength { get; set; }
        public string userName { get; set; }
        public List<String> userList { get; set; }
        public ProtocolA006()
        {
            this.cmd = 0xA006; this.ack = 0xff;
            userList = new List<String>();
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            groupId = (UInt32)ByteHelper.bytesToInt(data.Skip(index).Take(4).ToArray());
            index += 4;
            userCount = (UInt16)ByteHelper.bytesToInt(data.Skip(index).Take(2).ToArray());
            index += 2;
            //多个用户名
            for (int i = 0; i < userCount; i++)
            {
                userNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
                index += 2;
                userName = Encoding.UTF8.GetString(data.Skip(index).Take(userNameLength).ToArray());
                index += userNameLength;
                userList.Add(userName);
            }
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
