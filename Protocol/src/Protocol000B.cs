/*
 * Encodes a file-id reply as the 16 bytes from ByteHelper.guidToByte followed by one state byte.
 * Per the field note, 0 means the file is kept and 1 means it is not. decode does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    public class Protocol000B : Protocol
    {
        /// <summary>
        /// 文件id
        /// </summary>
        public Guid fileId { get; set; }
        /// <summary>
        /// 0文件会保存，1文件不保存
        /// </summary>
        public byte state { get; set; }

        public Protocol000B()
        {
            cmd = 0x000B;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> bList = new List<byte>();
            byte[] fileIdBytes = Common.ByteHelper.guidToByte(fileId);
            bList.AddRange(fileIdBytes);
            bList.Add(state);
            return bList.ToArray();
        }

        public override void decode(byte[] data)
        {
            
        }
    }
}
