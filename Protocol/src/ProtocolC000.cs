/*
 * Decodes a user search request from the client. It reads a two-byte length in machine byte order,
 * followed by that many bytes of UTF-8 search text. Encode returns null.
 */
using System;
using System.Linq;
using System.Text;
namespace Protocol
{
    /// <summary>
    /// 搜索用户（客户端至服务端）
    /// </summary>
    public class ProtocolC000 : Protocol
    {
        public UInt16 SearchStrLength { get; set; }
        public string SearchStr { get; set; }
        public ProtocolC000()
        {
            this.cmd = 0xC000; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            // A body shorter than two bytes makes BitConverter throw, so an empty body fails here.
            SearchStrLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            // The search text is exactly SearchStrLength bytes after the two-byte prefix.
            SearchStr = Encoding.UTF8.GetString(data.Skip(index).Take(SearchStrLength).ToArray());
            index += SearchStrLength;
        }
        public override byte[] encode()
        {
            return null;
        }
    }
}
