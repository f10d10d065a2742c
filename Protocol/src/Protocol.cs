/*
 * Base type for every message: subclasses set cmd and ack in their constructors and override
 * encode and decode for their own body layout, while createByteHeader and createByteFoot build the
 * frame around it. Two static counters share one lock and give each new header a fresh byteId and
 * sessionId.
 */
namespace Protocol
{
    public class Protocol
    {
        public ushort cmd;
        public byte ack;
        /// <summary>
        /// 序列化
        /// </summary>
        public virtual byte[] encode()
        {
            return null;
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        public virtual void decode(byte[] data) { }
        private static ushort staticSessionId = 0;
        private static ushort staticByteId = 0;
        private static readonly object syncRoot = new object();

        /// <summary>
        /// 生成报头
        /// </summary>
        public ByteHeader createByteHeader()
        {
            return new ByteHeader
            {
                fixByte = 0, cmd = this.cmd, ack = this.ack, byteId = newByteId(), sessionId = newSessionId(),
                msgCount = 1, msgIndex = 0, dataLength = 0
            };
        }
        /// <summary>
        /// 生成报尾
        /// </summary>
        public ByteFoot createByteFoot()
        {
            ByteFoot footByte = new ByteFoot();
            footByte.footByte = 0xff;
            return footByte;
        }
        static ushort newSessionId()
        {
            // The lock keeps concurrent callers from getting the same id. The counter starts at 0,
            // so the first id is 1, and in C#'s default unchecked context it wraps to 0 after
            // 65535.
            lock (syncRoot)
            {
                staticSessionId++;
                return staticSessionId;
            }
        }
        static ushort newByteId()
        {
            lock (syncRoot)
            {
                staticByteId++;
                return staticByteId;
            }
        }
    }
}
