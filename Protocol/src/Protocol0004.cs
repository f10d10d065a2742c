namespace Protocol
{
    /// <summary>
    /// 获取所有用户状态（客户端->服务端）: no body.
    /// </summary>
    public class Protocol0004 : Protocol
    {
        public Protocol0004()
        {
            cmd = 0x0004;
            ack = 0xFF;
        }
    }
}
