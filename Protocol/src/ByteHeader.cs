using System.Runtime.InteropServices;

namespace Protocol
{
    /// <summary>
    /// 报头: the 16 bytes before every frame's body, in this order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ByteHeader
    {
        public byte fixByte { get; set; }
        public ushort cmd { get; set; }
        /// <summary>
        /// 0xFF asks for an acknowledgement; 0x00 is one.
        /// </summary>
        public byte ack { get; set; }
        public uint byteId { get; set; }
        public ushort sessionId { get; set; }
        public ushort msgCount { get; set; }
        public ushort msgIndex { get; set; }
        public ushort dataLength { get; set; }
    }
}
