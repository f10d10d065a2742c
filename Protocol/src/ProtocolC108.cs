/*
 * Search confirm request 0xC108, whose body is a 2-byte name length followed by that many UTF-8
 * bytes of user name; decode fills both properties, and encode returns null.
 */
using System;
using System.Linq;
using Common;
using System.Text;

namespace Protocol
{
    /// <summary>
    /// 搜索确认请求（客户端至服务端）
    /// 发送人名称长度（固定2字节）+发送人名称（不定长度）
    /// </summary>
    public class ProtocolC108 : Protocol
    {
        public UInt16 userNameLength { get; set; }
        public string userName { get; set; }
        public ProtocolC108()
        {
            this.cmd = 0xC108; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            // On a little-endian host, bytes 02 00 give length 2, so the name is read from bytes 2
            // and 3.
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
