/*
 * Encodes the group version reply sent to clients.
 */
using System;
using System.Collections.Generic;

namespace Protocol
{
    /// <summary>
    /// 群版本应答（服务端->客户端）: group id, group version, member version.
    /// </summary>
    public class ProtocolA017 : Protocol
    {
        public uint groupId { get; set; }
        public ushort groupVersion { get; set; }
        public ushort memberVersion { get; set; }

        public ProtocolA017()
        {
            cmd = 0xA017;
            ack = 0xFF;
        }

        /// <summary>
        /// Produces 8 bytes in machine order: 4 for groupId, then 2 for groupVersion and 2 for
        /// memberVersion. With ack 0xFF, Connect.sendProtocol keeps the frame for resending until
        /// it is acknowledged.
        /// </summary>
        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            protocolList.AddRange(BitConverter.GetBytes(groupId));
            protocolList.AddRange(BitConverter.GetBytes(groupVersion));
            protocolList.AddRange(BitConverter.GetBytes(memberVersion));
            return protocolList.ToArray();
        }
    }
}
