/*
 * Tests the process-wide receive and send caches directly with one-byte packets whose body is
 * their own message index. Each test uses its own session id (60001 or 60002), because both caches
 * are global singletons and other tests may also leave entries in them.
 */
using Cache;
using Protocol;
using Xunit;

namespace Tests
{
    public class CacheTests
    {
        static BytePacket Packet(ushort sessionId, uint byteId, ushort msgIndex, ushort msgCount)
        {
            var header = new ByteHeader { sessionId = sessionId, byteId = byteId, msgIndex = msgIndex, msgCount = msgCount };
            return new BytePacket { header = header, packetBody = new byte[] { (byte)msgIndex } };
        }

        [Fact]
        public void ReceiveCacheDropsRepeatsOrdersAndFinishes()
        {
            var cache = ReceiveCache.globalReceiveCache();
            cache.addReceiveCache(Packet(60001, 2, 1, 2));
            // The same part is added a second time, and hasFinish stays false, so the repeat is
            // not counted as the second of two parts.
            cache.addReceiveCache(Packet(60001, 2, 1, 2));
            Assert.False(cache.hasFinish(60001, 2));
            // Part 0 arrives last, yet getReciveObject returns the parts ordered by msgIndex, 0
            // then 1.
            cache.addReceiveCache(Packet(60001, 1, 0, 2));
            Assert.True(cache.hasFinish(60001, 2));
            var packets = cache.getReciveObject(60001);
            Assert.Equal(new ushort[] { 0, 1 }, packets.ConvertAll(x => x.header.msgIndex).ToArray());
            cache.removeReciveObject(60001);
            Assert.Empty(cache.getReciveObject(60001));
        }

        [Fact]
        public void SendCacheCountsReAddsTakesAcksAndReportsOutOfTime()
        {
            var cache = SendCache.globalSendCache();
            cache.addSendCache(Packet(60002, 1, 0, 2), "c1");
            cache.addSendCache(Packet(60002, 2, 1, 2), "c1");
            // Byte id 1 ends up added four times and byte id 2 once, so with a limit of 3 only
            // byte id 1 is reported.
            for (int i = 0; i < 3; i++)
            {
                cache.addSendCache(Packet(60002, 1, 0, 2), "c1");
            }
            // The result is filtered to this session because the global cache may still hold
            // packets from other tests.
            var outTime = cache.getOutTimeSendBytePacket(3).FindAll(x => x.sessionId == 60002);
            Assert.Equal(1u, Assert.Single(outTime).byteId);
            cache.setSendCacheByAck(60002, 1, true);
            // hasFinish turns true only after both byte ids of the session have been acknowledged.
            Assert.False(cache.hasFinish(60002));
            cache.setSendCacheByAck(60002, 2, true);
            Assert.True(cache.hasFinish(60002));
            cache.removeSendObject(60002);
            Assert.Empty(cache.getSendObject(60002));
        }
    }
}
