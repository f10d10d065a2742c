namespace Models
{
    /// <summary>
    /// A user's details, sent to clients as JSON.
    /// </summary>
    public class UserInfo
    {
        public string address { get; set; }
        public string birthday { get; set; }
        public string bloodType { get; set; }
        public string fax { get; set; }
        public string college { get; set; }
        public string position { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string mobile { get; set; }
    }
}
