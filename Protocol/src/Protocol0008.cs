/*
 * Online query 0x0008: decode reads a 2-byte length and then that many UTF-8 bytes as the user
 * name, and encode returns null.
 */
using System;
using System.Text;
using System.Linq;
namespace Protocol
{
    /// <summary>
    /// 在线查询（客户端至服务端）
    /// </summary>
    public class Protocol0008 : Protocol
    {
        public UInt16 userNameLength { get; set; }
        public string userName { get; set; }
        public Protocol0008()
        {
            this.cmd = 0x0008; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            userNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            // Take stops at the end of the array, so a body shorter than the declared length
            // yields a shorter name rather than an error.
            userName = Encoding.UTF8.GetString(data.Skip(index).Take(userNameLength).ToArray());
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
