/*
 * Parses a request holding one group id from the first four bytes of the payload, converted by
 * ByteHelper.bytesToInt and cast to uint. encode returns null, so this type only reads.
 */
using System.Linq;
using Common;

namespace Protocol
{
    public class ProtocolA002 : Protocol
    {
        /// <summary>
        /// 群身份标识ID
        /// </summary>
        public uint groupId { get; set; }

        public ProtocolA002()
        {
            cmd = 0xA002;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            int startIndex = 0;

            //获取群账号ID
            groupId = (uint)ByteHelper.bytesToInt(data.Skip(startIndex).Take(4).ToArray());
            
        }

        public override byte[] encode()
        {
            return null;
        }
    }
}
