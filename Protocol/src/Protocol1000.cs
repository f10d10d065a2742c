namespace Protocol
{
    /// <summary>
    /// 心跳（客户端->服务端）: no body.
    /// </summary>
    public class Protocol1000 : Protocol
    {
        public Protocol1000()
        {
            cmd = 0x1000;
            ack = 0xFF;
        }
    }
}
