/*
 * Message 0x0016, carrying a 4-byte department id; decode reads the first four bytes in the
 * machine's byte order, and encode returns null.
 */
using System;
using Common;
using System.Linq;
namespace Protocol
{
    /// <summary>
    /// 下级组织结构查询（客户端->服务端）
    /// </summary>
    public class Protocol0016 : Protocol
    {
        public UInt32 departmentId { get; set; }
        public Protocol0016()
        {
            this.cmd = 0x0016; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            // A body shorter than four bytes makes BitConverter throw.
            departmentId = BitConverter.ToUInt32(data.Skip(index).Take(4).ToArray(), 0);
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
