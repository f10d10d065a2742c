/*
 * Encodes a department id and that department's user-list version as six bytes: the four-byte id,
 * then the two-byte version, both in the machine byte order that BitConverter uses. For example,
 * id 1 and version 2 give 01 00 00 00 02 00 on a little-endian machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Protocol
{
    public class Protocol0017 : Protocol
    {
        /// <summary>
        /// 组织部门id
        /// </summary>
        public uint departmentId { get; set; }
        /// <summary>
        /// 该部门下用户账户列表版本
        /// </summary>
        public ushort departmentVersion { get; set; }

        public Protocol0017()
        {
            cmd = 0x17;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            protocolList.AddRange(BitConverter.GetBytes(departmentId));
            protocolList.AddRange(BitConverter.GetBytes(departmentVersion));
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
