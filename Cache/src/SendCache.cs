/*
 * Tracks sent packets per session until the receiver acknowledges them, through one shared
 * instance from globalSendCache. addSendCache stores a new session id and byte id pair as
 * unacknowledged with a send count of zero. Each later call with the same pair only increments
 * that count, so the count records resends. setSendCacheByAck marks an entry acknowledged, and
 * hasFinish reports whether a session has no unacknowledged entries left. getOutTimeSendBytePacket
 * selects entries resent at least a given number of times, while getSendObject and
 * removeSendObject read a session's packets in msgIndex order and drop them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace Cache
{
    public class SendCache
    {
        private static object _lock = new object();

        private SendCache()
        {
            sendArray = new List<SendCacheModel>();
        }

        public static SendCache globalSendCache()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new SendCache();
                    }
                }
            }
            return instance;
        }

        private static SendCache instance;

        /// <summary>
        /// 消息包缓存，一个SessionId为一个组，客户端可以并发发送多个会话的消息包
        /// </summary>
        public List<SendCacheModel> sendArray;

        /// <summary>
        /// 添加缓存消息
        /// </summary>
        /// <param name="packet"></param>
        public void addSendCache(BytePacket packet, string owner)
        {
            if (!hasBytePacket(packet))
            {
                SendCacheModel model = new SendCacheModel();
                model.byteId = packet.header.byteId;
                model.sessionId = packet.header.sessionId;
                model.packet = packet;
                model.msgIndex = packet.header.msgIndex;
                model.hasAck = false;
                model.sendCount = 0;
                model.owner = owner;
                // Newest entries go first, so the 500-entry trim in hasBytePacket drops the oldest
                // tracked sends, whether or not they were acknowledged.
                sendArray.Insert(0, model);
            }
            else
            {
                // On a repeat send the stored packet and owner are kept and only the counter
                // moves, so a third call for one pair leaves sendCount at 2.
                var model = sendArray.FirstOrDefault(x => x.sessionId == packet.header.sessionId && x.byteId == packet.header.byteId);
                if (model != null)
                {
                    model.sendCount++;
                }
            }
        }

        /// <summary>
        /// 判断是否存在包，用于容错处理
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        bool hasBytePacket(BytePacket packet)
        {
            bool result = false;
            int total = sendArray.Count(x => x.sessionId == packet.header.sessionId && x.byteId == packet.header.byteId);
            if (total > 0)
            {
                result = true;
            }
            else
            {
                // The trim runs only before a new pair is added, so the list can hold 501 entries
                // right after that insert.
                if (sendArray.Count > 500)
                {
                    sendArray.RemoveRange(500, sendArray.Count - 500);
                }
            }
            return result;
        }

        public void setSendCacheByAck(ushort sessionId, uint byteId, bool ack)
        {
            // A pair that is not stored, such as one already trimmed or removed, is ignored;
            // passing false clears an earlier acknowledgement.
            var model = sendArray.FirstOrDefault(x => x.sessionId == sessionId && x.byteId == byteId);
            if (model != null)
            {
                model.hasAck = ack;
            }
        }

        /// <summary>
        /// 获取有序对象
        /// </summary>
        /// <returns></returns>
        public List<BytePacket> getSendObject(ushort sessionId)
        {
            List<BytePacket> result = ((from cc in (from cc in sendArray where cc.sessionId == sessionId select cc).OrderBy(cc => cc.msgIndex) select cc.packet)).ToList();
            return result;
        }

        public void removeSendObject(ushort sessionId)
        {
            // Matches are copied first so that sendArray is not enumerated while items are removed
            // from it.
            var list = (from x in sendArray where x.sessionId == sessionId select x).ToList();
            foreach (var item in list)
            {
                sendArray.Remove(item);
            }
        }

        /// <summary>
        /// 判断session是否已经接收全部消息
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public bool hasFinish(ushort sessionId)
        {
            // A session with no stored entries has nothing unacknowledged, so it also reports
            // true.
            int finishCount = sendArray.Count(x => x.sessionId == sessionId && !x.hasAck);
            if (finishCount > 0)
            {
                return false;
            }
            return true;
        }

        public List<SendCacheModel> getOutTimeSendBytePacket(int sendCount)
        {
            // This covers every session and ignores hasAck, so acknowledged entries that reached
            // the threshold are returned too; with sendCount 3, an entry must have been re-added
            // three times after its first add.
            var list = sendArray.Where(cc => cc.sendCount >= sendCount).ToList();
            return list;
        }

    }

    public class SendCacheModel
    {
        public ushort sessionId { get; set; }
        public uint byteId { get; set; }
        //内容owner
        public string owner { get; set; }
        //真实数据，BytePacket
        public BytePacket packet;
        //消息组中的唯一id，在组中唯一
        public ushort msgIndex;
        public bool hasAck;
        //有可能数据包丢包，还有一种可能是接收端接收到了数据包，没有回馈确认包，通过多次发送，判断丢包
        public int sendCount;
    }
}
