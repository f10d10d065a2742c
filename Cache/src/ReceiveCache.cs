/*
 * Keeps one process-wide store of received packets, grouped by session id, so that packets which
 * arrive out of order or more than once can be gathered and put back in order. addReceiveCache
 * skips any packet whose session id and byte id pair is already stored. hasFinish compares how
 * many packets a session has stored with an expected total. getReciveObject returns that session's
 * packets sorted by msgIndex, and removeReciveObject clears the session. All callers share one
 * list through globalReceiveCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace Cache
{
    public class ReceiveCache
    {
        private static object _lock = new object();

        private ReceiveCache()
        {
            receiveArray = new List<ReceiveCacheModel>();
        }

        public static ReceiveCache globalReceiveCache()
        {
            // The outer null check skips the lock once the instance exists, and the inner check
            // under the lock stops two threads that both saw null from each creating an instance.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new ReceiveCache();
                    }
                }
            }
            return instance;
        }

        private static ReceiveCache instance;

        /// <summary>
        /// 消息包缓存，一个SessionId为一个组，客户端可以并发发送多个会话的消息包
        /// </summary>
        public List<ReceiveCacheModel> receiveArray;

        /// <summary>
        /// 添加缓存消息
        /// </summary>
        /// <param name="packet"></param>
        public void addReceiveCache(BytePacket packet)
        {
            if (!hasBytePacket(packet))
            {
                ReceiveCacheModel model = new ReceiveCacheModel();
                model.byteId = packet.header.byteId;
                model.sessionId = packet.header.sessionId;
                model.packet = packet;
                model.msgIndex = packet.header.msgIndex;
                // Inserting at index 0 keeps the newest entries first, so the trim in
                // hasBytePacket, which keeps the first 500, discards the oldest.
                receiveArray.Insert(0, model);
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
            // A packet counts as already stored only when both its session id and byte id match,
            // so the same byte id in another session is a separate entry.
            int total = receiveArray.Count(x => x.sessionId == packet.header.sessionId && x.byteId == packet.header.byteId);
            if (total > 0)
            {
                result = true;
            }
            else
            {
                // The trim runs only when a new packet is about to be added, so the list can hold
                // 501 entries right after that insert.
                if (receiveArray.Count > 500)
                {
                    receiveArray.RemoveRange(500, receiveArray.Count - 500);
                }
            }
            return result;
        }

        /// <summary>
        /// 判断连接是否已完成
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public bool hasFinish(ushort sessionId, ushort msgCount)
        {
            // Duplicates are never stored, so this counts distinct byte ids; with msgCount 3,
            // three stored packets for the session return true.
            int finishCount = receiveArray.Count(x => x.sessionId == sessionId);
            if (finishCount >= msgCount)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取有序对象
        /// </summary>
        /// <returns></returns>
        public List<BytePacket> getReciveObject(ushort sessionId)
        {
            // OrderBy is stable, so packets that share a msgIndex stay in list order, newest
            // first.
            List<BytePacket> result = ((from cc in (from cc in receiveArray where cc.sessionId == sessionId select cc).OrderBy(cc => cc.msgIndex) select cc.packet)).ToList();
            return result;
        }

        public void removeReciveObject(ushort sessionId)
        {
            // Matches are copied into a separate list first so the loop does not enumerate
            // receiveArray while removing from it.
            var list = (from x in receiveArray where x.sessionId == sessionId select x).ToList();
            foreach (var item in list)
            {
                receiveArray.Remove(item);
            }
        }
    }

    public class ReceiveCacheModel
    {
        public ushort sessionId { get; set; }
        public uint byteId { get; set; }
        public BytePacket packet;
        public ushort msgIndex;
    }

}
