namespace Models
{
    /// <summary>
    /// A user's login state and login mode.
    /// </summary>
    public class UserState
    {
        public string userName { get; set; }
        public byte loginState { get; set; }
        public byte loginMode { get; set; }
    }
}
