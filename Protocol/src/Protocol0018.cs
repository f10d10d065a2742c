/*
 * Reads a leave-chat request into a user name. Encode returns null, so this message is only
 * decoded. ProtocolFactory creates it from command 0x0018, calls decode, and then sets cmd and
 * ack.
 */
using System;
using System.Linq;
using System.Text;
namespace Protocol
{
    /// <summary>
    /// 离开聊天室（客户端至服务端）
    /// </summary>
    public class Protocol0018 : Protocol
    {
        public UInt16 userNameLength { get; set; }
        public string userName { get; set; }
        public Protocol0018()
        {
            this.cmd = 0x0018; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            // Two-byte length, then the UTF-8 user name of that length.
            userNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            // If the body is shorter than userNameLength, Take returns only the bytes present and
            // raises no error.
            userName = Encoding.UTF8.GetString(data.Skip(index).Take(userNameLength).ToArray());
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
