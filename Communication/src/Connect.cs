/*
 * Serves one TCP client on its own background thread. It registers the connection in ConnectCache,
 * then reads each frame as a 16-byte header followed by the body and foot. Acknowledgement frames
 * clear entries in the shared SendCache. Frames that ask for an acknowledgement are answered, then
 * collected in ReceiveCache by sessionId until all msgCount frames have arrived. The joined body
 * is turned into a Protocol and handed to the business layer, and the result goes back to this
 * client or to every connection whose user appears in its to list. All sending goes through write,
 * whose lock keeps frames from interleaving on the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Cache;
using Common;
using Protocol;
using ProtocolToBusiness;

namespace Communication
{
    /// <summary>
    /// One client: reads frames, acknowledges them, joins a request's frames, hands it to the business
    /// layer and sends the result; unacknowledged frames are written again every 5 seconds.
    /// </summary>
    public class Connect
    {
        /// <summary>
        /// Largest body placed in one outgoing frame; sendProtocol splits longer bodies across
        /// several frames.
        /// </summary>
        private const int maxBodyLength = 1024;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        /// <summary>
        /// write is called from the read thread, from the resend timer and from other connections'
        /// threads that route results here, so each frame needs the stream to itself.
        /// </summary>
        private readonly object writeLock = new object();
        /// <summary>
        /// This model is the entry in ConnectCache; its userName is filled at login so that results
        /// addressed to that user find this connection.
        /// </summary>
        private readonly ConnectModel model;

        /// <summary>
        /// Owner of this connection's frames in SendCache.
        /// </summary>
        public readonly string id = Guid.NewGuid().ToString();

        public Connect(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            model = new ConnectModel { connect = this };
        }

        public void start()
        {
            new Thread(run) { IsBackground = true }.Start();
        }

        private void run()
        {
            // The shared list is locked around every change, as ConnectCache requires.
            List<ConnectModel> connectArray = ConnectCache.globalConnectCache().connectArray;
            lock (connectArray)
            {
                connectArray.Add(model);
            }
            // First fires after 5 seconds and then every 5 seconds on a thread-pool thread, while
            // the read loop continues.
            Timer resendTimer = new Timer(x => resend(), null, 5000, 5000);
            try
            {
                byte[] header;
                while ((header = read(16)) != null)
                {
                    // dataLength is the header's last two bytes; the body and the foot follow.
                    byte[] rest = read(BitConverter.ToUInt16(header, 14) + 1);
                    // A client that closes in the middle of a frame ends the loop the same way as
                    // a close at a header boundary.
                    if (rest == null)
                    {
                        break;
                    }
                    // The full declared length has already been read, so after an error in one
                    // frame is logged, the next read still starts at a header.
                    try
                    {
                        receive(new BytePacket().decode(header.Concat(rest).ToArray()));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
            }
            catch (IOException)
            {
                // the client's connection was reset
            }
            finally
            {
                // Runs after a clean close and after a reset: it stops resending, removes the
                // model so no result is routed here, and closes the socket.
                resendTimer.Dispose();
                lock (connectArray)
                {
                    connectArray.Remove(model);
                }
                client.Close();
            }
        }

        /// <summary>
        /// Exactly count bytes, or null once the client has closed.
        /// </summary>
        private byte[] read(int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                // A read can return fewer bytes than asked, so 17 bytes may arrive as 10 and then
                // 7; only a return of 0 means the client closed.
                int n = stream.Read(buffer, offset, count - offset);
                if (n == 0)
                {
                    return null;
                }
                offset += n;
            }
            return buffer;
        }

        private void receive(BytePacket packet)
        {
            ByteHeader header = packet.header;
            // An acknowledgement marks one frame of the session as acknowledged; once every frame
            // is acknowledged, the session leaves the cache and nothing else is done.
            if (header.ack == 0x00)
            {
                SendCache sendCache = SendCache.globalSendCache();
                lock (sendCache)
                {
                    sendCache.setSendCacheByAck(header.sessionId, header.byteId, true);
                    if (sendCache.hasFinish(header.sessionId))
                    {
                        sendCache.removeSendObject(header.sessionId);
                    }
                }
                return;
            }
            if (header.ack == 0xFF)
            {
                // A marshalled copy is used so that clearing ack and dataLength leaves
                // packet.header unchanged for ReceiveCache; the echo keeps cmd, byteId, sessionId
                // and msgIndex and has an empty body.
                ByteHeader ackHeader = ByteHelper.BytesToStruct(header.StructToBytes(), 16, typeof(ByteHeader)) as ByteHeader;
                ackHeader.ack = 0x00;
                ackHeader.dataLength = 0;
                write(new BytePacket { header = ackHeader, foot = packet.foot }.encode());
            }
            List<BytePacket> packets;
            ReceiveCache receiveCache = ReceiveCache.globalReceiveCache();
            lock (receiveCache)
            {
                receiveCache.addReceiveCache(packet);
                // Returns until every frame of the session has arrived; a request with msgCount 1
                // completes on its first frame.
                if (!receiveCache.hasFinish(header.sessionId, header.msgCount))
                {
                    return;
                }
                packets = receiveCache.getReciveObject(header.sessionId);
                receiveCache.removeReciveObject(header.sessionId);
            }
            // Bodies are joined in the order getReciveObject returns them, and a frame with no
            // body adds nothing.
            byte[] body = packets.SelectMany(x => x.packetBody ?? new byte[0]).ToArray();
            Protocol.Protocol request = new ProtocolFactory().encodeProtocol(body, header.cmd, header.ack);
            // An unknown command or an empty business result sends nothing back.
            if (request == null)
            {
                return;
            }
            BusinessResultModel result = new ProtocolToBusinessFactory().decodeProtocolToBusinessFactory(request);
            if (result == null)
            {
                return;
            }
            // 登录成功，绑定用户
            if ((result.resultProtocol as Protocol0003)?.loginResult == 255)
            {
                // Login result 255 binds this connection to the user named in the login request.
                model.userName = ((Protocol0002)request).userName;
            }
            // The token login binds the user in the same way, through the Protocol1002 request.
            if ((result.resultProtocol as Protocol1003)?.loginResult == 255)
            {
                model.userName = ((Protocol1002)request).userName;
            }
            // When the result has no to list, it goes only to the client that sent the request.
            if (result.to == null)
            {
                sendProtocol(result.resultProtocol);
                return;
            }
            // getConnects returns a copy made under the lock, so sending happens outside it.
            // Connections that have not logged in never match, and a user logged in on two
            // connections gets the result on both.
            foreach (ConnectModel receiver in ConnectCache.globalConnectCache().getConnects(x => x.userName != null && result.to.Contains(x.userName)))
            {
                receiver.connect.sendProtocol(result.resultProtocol);
            }
        }

        /// <summary>
        /// Sends p in frames of at most 1024 body bytes under one sessionId; frames that ask for an
        /// acknowledgement are kept in SendCache until it comes.
        /// </summary>
        public void sendProtocol(Protocol.Protocol p)
        {
            byte[] body = p.encode() ?? new byte[0];
            // Rounds up, so a 2500-byte body gives (2500+1023)/1024 = 3 frames of 1024, 1024 and
            // 452 bytes. An empty body still gives one frame.
            int msgCount = Math.Max(1, (body.Length + maxBodyLength - 1) / maxBodyLength);
            ushort sessionId = 0;
            for (int i = 0; i < msgCount; i++)
            {
                // Each frame gets a new header, but every frame takes the first frame's sessionId
                // so that the receiver can group them.
                ByteHeader header = p.createByteHeader();
                if (i == 0)
                {
                    sessionId = header.sessionId;
                }
                header.sessionId = sessionId;
                header.msgCount = (ushort)msgCount;
                header.msgIndex = (ushort)i;
                byte[] part = body.Skip(i * maxBodyLength).Take(maxBodyLength).ToArray();
                header.dataLength = (ushort)part.Length;
                BytePacket packet = new BytePacket { header = header, packetBody = part, foot = p.createByteFoot() };
                // The frame is cached before it is written, so an acknowledgement that arrives
                // quickly finds its entry.
                if (header.ack == 0xFF)
                {
                    SendCache sendCache = SendCache.globalSendCache();
                    lock (sendCache)
                    {
                        sendCache.addSendCache(packet, id);
                    }
                }
                write(packet.encode());
            }
        }

        private void write(byte[] frame)
        {
            lock (writeLock)
            {
                stream.Write(frame, 0, frame.Length);
            }
        }

        /// <summary>
        /// Writes again this connection's unacknowledged frames and counts the re-add; drops those
        /// re-added three times.
        /// </summary>
        private void resend()
        {
            try
            {
                SendCache sendCache = SendCache.globalSendCache();
                List<BytePacket> packets;
                lock (sendCache)
                {
                    // Only frames owned by this connection that are still unacknowledged are
                    // taken, as a copy made under the lock.
                    packets = sendCache.sendArray.Where(x => x.owner == id && !x.hasAck).Select(x => x.packet).ToList();
                    foreach (BytePacket packet in packets)
                    {
                        sendCache.addSendCache(packet, id);
                    }
                    foreach (SendCacheModel outTime in sendCache.getOutTimeSendBytePacket(3).Where(x => x.owner == id))
                    {
                        sendCache.removeSendObject(outTime.sessionId);
                    }
                }
                // Writing happens after the lock is released, so a slow socket does not hold up
                // other connections' use of SendCache.
                foreach (BytePacket packet in packets)
                {
                    write(packet.encode());
                }
            }
            catch (Exception e)
            {
                // Catching here keeps an exception on the timer's thread-pool thread, such as a
                // write to a closed stream, from ending the process.
                Console.WriteLine(e);
            }
        }
    }
}
