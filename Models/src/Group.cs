/*
 * Holds one chat group's fields: a type byte, the id, name, admin and description, each string
 * with its own length field, the member count, a time value, and separate versions for the group
 * and for its member list.
 */
namespace Models
{
    /// <summary>
    /// One chat group with its versions.
    /// </summary>
    public class Group
    {
        public byte groupType { get; set; }
        public uint groupId { get; set; }
        public ushort groupNameLength { get; set; }
        public string groupName { get; set; }
        public ushort groupMemberNumber { get; set; }
        public uint time { get; set; }
        public ushort adminNameLength { get; set; }
        public string adminName { get; set; }
        public ushort groupDescribeLength { get; set; }
        public string groupDescribe { get; set; }
        public ushort groupVersion { get; set; }
        public ushort memberVersion { get; set; }
    }
}
