namespace BLL.RTX
{
    /// <summary>
    /// Holds the sender, receiver and session id of one conversation; all three are plain strings
    /// with no checks.
    /// </summary>
    public class SessionModel
    {
        /// <summary>
        /// 发送者
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// 接收者
        /// </summary>
        public string Reciver { get; set; }

        /// <summary>
        /// 会话ID
        /// </summary>
        public string SessionId { get; set; }
    }
}
