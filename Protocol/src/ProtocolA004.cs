/*
 * Decodes a create-group body into the group name, read as a 2-byte machine-order length followed
 * by that many UTF-8 bytes.
 */
using System;
using System.Linq;
using System.Text;

namespace Protocol
{
    /// <summary>
    /// 创建群（客户端->服务端）: the group name, length-prefixed.
    /// </summary>
    public class ProtocolA004 : Protocol
    {
        public ushort groupNameLength { get; set; }
        public string groupName { get; set; }

        public ProtocolA004()
        {
            cmd = 0xA004;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            groupNameLength = BitConverter.ToUInt16(data.Skip(0).Take(2).ToArray(), 0);
            // A length of 0 yields an empty group name.
            groupName = Encoding.UTF8.GetString(data.Skip(2).Take(groupNameLength).ToArray());
        }
    }
}
