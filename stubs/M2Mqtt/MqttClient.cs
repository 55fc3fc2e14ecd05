// Stand-in for M2Mqtt (uPLibrary.Networking.M2Mqtt: MqttClient with Connect, Publish, Disconnect and
// the MqttMsgPublished event, the QoS constants): a small MQTT 3.1.1 client over TcpClient (TLS
// through SslStream when secure). Served MQTTnet versions don't run on net48. Connect waits for the
// broker's CONNACK; Publish returns the message id at once and a background thread carries out the
// QoS 0/1/2 exchange (PUBLISH, PUBACK / PUBREC, PUBREL, PUBCOMP, resent with DUP after 10 s, three
// tries), then raises MqttMsgPublished from that thread, as M2Mqtt raises its events off the
// caller's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Exceptions;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        public delegate void MqttMsgPublishedEventHandler(object sender, MqttMsgPublishedEventArgs e);

        private const int KeepAlivePeriod = 60;
        private const int RetryDelayMs = 10000;
        private const int Attempts = 3;

        private readonly string host;
        private readonly int port;
        private readonly bool secure;
        private readonly X509Certificate caCert;
        private readonly object writeGate = new object();
        private readonly object flowGate = new object();
        private readonly Dictionary<ushort, byte> awaited = new Dictionary<ushort, byte>();
        private TcpClient tcp;
        private Stream stream;
        private volatile bool connected;
        private ushort lastId;
        private DateTime lastSent;
        private Thread receiver;
        private Thread keepAlive;
        private readonly AutoResetEvent connack = new AutoResetEvent(false);
        private byte connackCode = 0xFF;

        public event MqttMsgPublishedEventHandler MqttMsgPublished;

        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert)
        {
            host = brokerHostName;
            port = brokerPort;
            this.secure = secure;
            this.caCert = caCert;
        }

        public bool IsConnected { get { return connected; } }
        public string ClientId { get; private set; }

        /// <summary>Connects (clean session, keep-alive 60 s); the broker's CONNACK return code (0: accepted).</summary>
        public byte Connect(string clientId)
        {
            ClientId = clientId;
            try
            {
                tcp = new TcpClient();
                tcp.Connect(host, port);
                tcp.NoDelay = true;
                Stream s = tcp.GetStream();
                if (secure)
                {
                    var ssl = new SslStream(s, false, ValidateServer);
                    ssl.AuthenticateAsClient(host);
                    s = ssl;
                }
                stream = s;
            }
            catch (Exception e)
            {
                throw new MqttConnectionException("Exception connecting to the broker", e);
            }

            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            body.WriteByte(0x02);
            body.WriteByte(KeepAlivePeriod >> 8);
            body.WriteByte(KeepAlivePeriod & 0xFF);
            WriteString(body, clientId ?? "");
            receiver = new Thread(ReceiveLoop) { IsBackground = true, Name = "MqttClient receive" };
            receiver.Start();
            Send(0x10, body.ToArray());
            if (!connack.WaitOne(30000))
            {
                Close();
                throw new MqttCommunicationException(new TimeoutException("No CONNACK from the broker"));
            }
            if (connackCode == 0)
            {
                connected = true;
                keepAlive = new Thread(KeepAliveLoop) { IsBackground = true, Name = "MqttClient keep-alive" };
                keepAlive.Start();
            }
            else
            {
                Close();
            }
            return connackCode;
        }

        /// <summary>Queues the message; the exchange for its QoS runs on a background thread. Returns its message id.</summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            if (topic == null || topic.IndexOf('#') >= 0 || topic.IndexOf('+') >= 0) throw new ArgumentException("Topic wildcards error");
            if (qosLevel > MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE) throw new ArgumentException("QoS level not allowed");
            ushort id;
            lock (flowGate)
            {
                lastId = (ushort)(lastId == ushort.MaxValue ? 1 : lastId + 1);
                id = lastId;
            }
            byte[] payload = message ?? new byte[0];
            var flow = new Thread(() => PublishFlow(id, topic, payload, qosLevel, retain)) { IsBackground = true, Name = "MqttClient publish " + id };
            flow.Start();
            return id;
        }

        public void Disconnect()
        {
            if (!connected) return;
            try
            {
                Send(0xE0, new byte[0]);
            }
            catch (Exception)
            {
            }
            Close();
        }

        private void PublishFlow(ushort id, string topic, byte[] payload, byte qos, bool retain)
        {
            bool published = false;
            try
            {
                var body = new MemoryStream();
                WriteString(body, topic);
                if (qos > 0)
                {
                    body.WriteByte((byte)(id >> 8));
                    body.WriteByte((byte)(id & 0xFF));
                }
                body.Write(payload, 0, payload.Length);
                byte[] packet = body.ToArray();
                byte header = (byte)(0x30 | (qos << 1) | (retain ? 1 : 0));
                if (qos == 0)
                {
                    Send(header, packet);
                    published = true;
                }
                else
                {
                    byte expected = qos == 1 ? (byte)0x40 : (byte)0x50;
                    for (int attempt = 0; attempt < Attempts && !published && connected; attempt++)
                    {
                        Send((byte)(attempt == 0 ? header : header | 0x08), packet);
                        published = Await(id, expected);
                    }
                    if (published && qos == 2)
                    {
                        published = false;
                        byte[] idBytes = { (byte)(id >> 8), (byte)(id & 0xFF) };
                        for (int attempt = 0; attempt < Attempts && !published && connected; attempt++)
                        {
                            Send(0x62, idBytes);
                            published = Await(id, 0x70);
                        }
                    }
                }
            }
            catch (Exception)
            {
                published = false;
            }
            var handler = MqttMsgPublished;
            if (handler != null) handler(this, new MqttMsgPublishedEventArgs(id, published));
        }

        /// <summary>Waits for the broker's packet of that type (upper nibble) for the message id.</summary>
        private bool Await(ushort id, byte type)
        {
            DateTime until = DateTime.UtcNow.AddMilliseconds(RetryDelayMs);
            lock (flowGate)
            {
                while (true)
                {
                    byte got;
                    if (awaited.TryGetValue(id, out got) && got == type)
                    {
                        awaited.Remove(id);
                        return true;
                    }
                    int left = (int)(until - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0 || !connected) return false;
                    Monitor.Wait(flowGate, left);
                }
            }
        }

        private void ReceiveLoop()
        {
            try
            {
                while (true)
                {
                    int first = stream.ReadByte();
                    if (first < 0) break;
                    int length = 0;
                    int multiplier = 1;
                    int b;
                    do
                    {
                        b = stream.ReadByte();
                        if (b < 0) throw new EndOfStreamException();
                        length += (b & 0x7F) * multiplier;
                        multiplier *= 128;
                    } while ((b & 0x80) != 0);
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;)
                    {
                        int n = stream.Read(body, read, length - read);
                        if (n <= 0) throw new EndOfStreamException();
                        read += n;
                    }
                    int type = first & 0xF0;
                    switch (type)
                    {
                        case 0x20:
                            connackCode = length >= 2 ? body[1] : (byte)0xFF;
                            connack.Set();
                            break;
                        case 0x40:
                        case 0x50:
                        case 0x70:
                            if (length >= 2)
                            {
                                ushort id = (ushort)((body[0] << 8) | body[1]);
                                lock (flowGate)
                                {
                                    awaited[id] = (byte)type;
                                    Monitor.PulseAll(flowGate);
                                }
                            }
                            break;
                        case 0x30:
                            int qos = (first >> 1) & 3;
                            if (qos > 0 && length >= 2)
                            {
                                int topicLength = (body[0] << 8) | body[1];
                                int at = 2 + topicLength;
                                if (at + 1 < length)
                                {
                                    byte[] idBytes = { body[at], body[at + 1] };
                                    Send(qos == 1 ? (byte)0x40 : (byte)0x50, idBytes);
                                }
                            }
                            break;
                        case 0x60:
                            if (length >= 2) Send(0x70, new[] { body[0], body[1] });
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                connack.Set();
                Close();
            }
        }

        private void KeepAliveLoop()
        {
            while (connected)
            {
                Thread.Sleep(1000);
                if (!connected) break;
                if ((DateTime.UtcNow - lastSent).TotalSeconds < KeepAlivePeriod) continue;
                try
                {
                    Send(0xC0, new byte[0]);
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        private void Send(byte header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte(header);
            int length = body.Length;
            do
            {
                int digit = length % 128;
                length /= 128;
                if (length > 0) digit |= 0x80;
                packet.WriteByte((byte)digit);
            } while (length > 0);
            packet.Write(body, 0, body.Length);
            byte[] bytes = packet.ToArray();
            lock (writeGate)
            {
                Stream s = stream;
                if (s == null) throw new MqttCommunicationException(new IOException("Not connected"));
                s.Write(bytes, 0, bytes.Length);
                s.Flush();
                lastSent = DateTime.UtcNow;
            }
        }

        private void Close()
        {
            connected = false;
            lock (flowGate) Monitor.PulseAll(flowGate);
            lock (writeGate)
            {
                if (stream != null)
                {
                    try { stream.Dispose(); } catch (Exception) { }
                    stream = null;
                }
                if (tcp != null)
                {
                    try { tcp.Close(); } catch (Exception) { }
                    tcp = null;
                }
            }
        }

        private bool ValidateServer(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None) return true;
            if (caCert == null || certificate == null) return false;
            var chainWithCa = new X509Chain();
            chainWithCa.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chainWithCa.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
            chainWithCa.ChainPolicy.ExtraStore.Add(new X509Certificate2(caCert));
            if (!chainWithCa.Build(new X509Certificate2(certificate))) return false;
            var root = chainWithCa.ChainElements[chainWithCa.ChainElements.Count - 1].Certificate;
            return root.Thumbprint == new X509Certificate2(caCert).Thumbprint;
        }

        private static void WriteString(Stream s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            s.WriteByte((byte)(bytes.Length >> 8));
            s.WriteByte((byte)(bytes.Length & 0xFF));
            s.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public abstract class MqttMsgBase
    {
        public const byte QOS_LEVEL_AT_MOST_ONCE = 0x00;
        public const byte QOS_LEVEL_AT_LEAST_ONCE = 0x01;
        public const byte QOS_LEVEL_EXACTLY_ONCE = 0x02;
    }

    public class MqttMsgPublishedEventArgs : EventArgs
    {
        public MqttMsgPublishedEventArgs(ushort messageId, bool isPublished)
        {
            MessageId = messageId;
            IsPublished = isPublished;
        }

        public ushort MessageId { get; internal set; }
        public bool IsPublished { get; internal set; }
    }
}

namespace uPLibrary.Networking.M2Mqtt.Exceptions
{
    public class MqttConnectionException : Exception
    {
        public MqttConnectionException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class MqttCommunicationException : Exception
    {
        public MqttCommunicationException(Exception e) : base("", e) { }
    }
}
