/*
 * Add-user request 0xE000, decoded as a 2-byte length followed by that many UTF-8 bytes of user
 * name; encode returns null.
 */
using System;
using System.Text;
using System.Linq;
namespace Protocol
{
    /// <summary>
    /// 添加用户（客户端至服务端）
    /// </summary>
    public class ProtocolE000 : Protocol
    {
        public UInt16 userNameLength { get; set; }
        public string userName { get; set; }
        public ProtocolE000()
        {
            this.cmd = 0xE000; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            // A body shorter than two bytes makes BitConverter throw, while a length of 0 decodes
            // to an empty name.
            userNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            userName = Encoding.UTF8.GetString(data.Skip(index).Take(userNameLength).ToArray());
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
