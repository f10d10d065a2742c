namespace Models
{
    /// <summary>
    /// One user account with its state bytes and its details as JSON (userInfo).
    /// </summary>
    public class User
    {
        public ushort userNameLength { get; set; }
        public string userName { get; set; }
        public ushort realNameLength { get; set; }
        public string realName { get; set; }
        public ushort userVer { get; set; }
        public byte loginState { get; set; }
        public byte loginMode { get; set; }
        public byte authType { get; set; }
        public byte gender { get; set; }
        public ushort userInfoLength { get; set; }
        public string userInfo { get; set; }
    }
}
