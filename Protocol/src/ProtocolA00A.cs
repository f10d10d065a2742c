/*
 * Parses a group-file request: the group id from the first four bytes and the file id from the
 * next sixteen. encode returns null, so this type only reads.
 */
using System;
using System.Linq;

namespace Protocol
{
    public class ProtocolA00A : Protocol
    {
        /// <summary>
        /// 获取文件所在群ID
        /// </summary>
        public uint groupId { get; set; }
        /// <summary>
        /// 群文件在文件服务器上的文件ID
        /// </summary>
        public Guid fileId { get; set; }

        public ProtocolA00A()
        {
            cmd = 0xA00A;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            // ToUInt32 reads only the first four bytes of the array it is given, so groupId comes
            // from bytes 0 to 3 and the offset then moves by four.
            int startIndex = 0;

            //获取群ID
            groupId = BitConverter.ToUInt32(data.Skip(startIndex).Take(16).ToArray(), 0);
            startIndex += 4;
            //群文件在文件服务器上的文件ID
            byte[] fileIdBytes = data.Skip(startIndex).Take(16).ToArray();
            // new Guid(byte[]) throws unless exactly 16 bytes remain after offset 4, so the
            // payload must hold at least 20 bytes.
            fileId = new Guid(fileIdBytes);
        }

        public override byte[] encode()
        {
            return null;
        }
    }
}
