namespace Models
{
    /// <summary>
    /// One part of a chat message; lists of it travel as JSON.
    /// </summary>
    public class Msg
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        public string content { get; set; }
    }
}
