/*
 * Parses a request carrying a single file id: the first 16 bytes of the payload are turned into a
 * Guid by ByteHelper.byteToGuid. encode returns null, so this type is only read.
 */
using System;
using System.Linq;
using Common;

namespace Protocol
{
    public class Protocol000A : Protocol
    {
        /// <summary>
        /// 文件id
        /// </summary>
        public Guid fileId { get; set; }

        public Protocol000A()
        {
            cmd = 0x000A;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            int startIndex = 0;
            //获取文件id
            byte[] fileIdBytes = data.Skip(startIndex).Take(16).ToArray();
            fileId = ByteHelper.byteToGuid(fileIdBytes);
        }

        public override byte[] encode()
        {
            return null;
        }
    }
}
