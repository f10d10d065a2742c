/*
 * Encodes a list of groups: a two-byte group count, then for each group its type byte, id, name,
 * member count, creation time, creator name and description. Each text field goes out as a
 * two-byte UTF-8 byte count and its bytes. encode stores those counts back into the Group items.
 * groupNumber is written as given, not taken from groups.Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;

namespace Protocol
{
    public class ProtocolA001 : Protocol
    {
        /// <summary>
        /// 群总数量
        /// </summary>
        public ushort groupNumber { get; set; }
        /// <summary>
        /// 群信息
        /// </summary>
        public List<Group> groups { get; set; }

        public ProtocolA001()
        {
            cmd = 0xA001;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolByte = new List<byte>();
            //群总数量
            protocolByte.AddRange(BitConverter.GetBytes(groupNumber));
            // The widths of groupId, groupMemberNumber and time follow their declared types in
            // Group through BitConverter. groupName, adminName and groupDescribe must all be
            // non-null.
            foreach (var item in groups)
            {
                //群类型
                protocolByte.Add(item.groupType);
                //群账户ID
                protocolByte.AddRange(BitConverter.GetBytes(item.groupId));

                //群名称长度
                byte[] groupNameBytes = Encoding.UTF8.GetBytes(item.groupName);
                // A three-letter ASCII name gives the prefix 03 00 and three bytes. The ushort
                // cast keeps only the low 16 bits of a longer encoding.
                item.groupNameLength = (ushort)groupNameBytes.Length;
                protocolByte.AddRange(BitConverter.GetBytes(item.groupNameLength));
                //群名称
                protocolByte.AddRange(groupNameBytes);

                //群成员数量
                protocolByte.AddRange(BitConverter.GetBytes(item.groupMemberNumber));
                //群创建时间
                protocolByte.AddRange(BitConverter.GetBytes(item.time));
                //群创始人长度
                byte[] adminNameBytes = Encoding.UTF8.GetBytes(item.adminName);
                item.adminNameLength = (ushort)adminNameBytes.Length;
                protocolByte.AddRange(BitConverter.GetBytes(item.adminNameLength));
                //群创始人
                protocolByte.AddRange(adminNameBytes);

                //群描叙长度
                byte[] groupDescribeBytes = Encoding.UTF8.GetBytes(item.groupDescribe);
                item.groupDescribeLength = (ushort)groupDescribeBytes.Length;
                protocolByte.AddRange(BitConverter.GetBytes(item.groupDescribeLength));
                //群描叙
                protocolByte.AddRange(groupDescribeBytes);
            }
            return protocolByte.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
