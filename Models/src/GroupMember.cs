/*
 * Holds one group member: the user name and display name, each with its own length field, plus
 * single-byte state, logon mode, gender and attribute values.
 */
namespace Models
{
    /// <summary>
    /// One member of a chat group.
    /// </summary>
    public class GroupMember
    {
        public ushort userNameLength { get; set; }
        /// <summary>
        /// sendRTXGroupMessage compares this value case-insensitively to leave the sender out of
        /// the receivers.
        /// </summary>
        public string userName { get; set; }
        public ushort nameLength { get; set; }
        public string name { get; set; }
        public byte userState { get; set; }
        public byte logonMode { get; set; }
        public byte gender { get; set; }
        public byte memberAttribute { get; set; }
    }
}
