/*
 * Message 0x0006, whose body is a single 2-byte department id; decode reads it from the first two
 * bytes, and encode returns the base result of null.
 */
using System;
using System.Linq;
namespace Protocol
{
    public class Protocol0006 : Protocol
    {
        public ushort deptId { get; set; }

        public Protocol0006()
        {
            this.cmd = 0x0006; this.ack = 0xff;
        }
        public override byte[] encode()
        {
            return base.encode();
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        public override void decode(byte[] data)
        {
            deptId = (ushort)BitConverter.ToInt16(data.Skip(0).Take(2).ToArray(), 0);
        }
    }
}
