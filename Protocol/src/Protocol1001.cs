/*
 * Carries command 0x1001 with ack 0x00 and an empty body. encode returns a zero-length array
 * rather than null, and decode ignores its input.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    public class Protocol1001 : Protocol
    {
        public Protocol1001()
        {
            cmd = 0x1001;
            ack = 0x00;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
