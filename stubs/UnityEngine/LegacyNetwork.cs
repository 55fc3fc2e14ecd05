// Stand-in for the engine (UnityEngine): the legacy networking (Network, NetworkView and the [RPC]
// attribute, NetworkPlayer, NetworkMessageInfo, HostData, MasterServer and their enums), carried
// between programs over TCP. A server listens on its port (on every address); a client connects,
// sends the password and gets its player number or the refusal. RPCs go as frames (the view's id,
// the method's name, the arguments: string, int, float, bool, Vector3, Quaternion, NetworkPlayer,
// NetworkViewID); the server passes on what its clients send to the others, keeps the buffered ones
// for a client that joins later, and each side delivers to the [RPC] method of that name on the view
// with the same id (with an optional NetworkMessageInfo last). A view's id follows from its object's
// place in the scene (its path; a copy keeps its template's), the same in every program that builds
// the scene, as the engine numbers a scene's views. Connections, messages and the callbacks
// (OnServerInitialized, OnConnectedToServer, OnFailedToConnect, OnPlayerConnected/Disconnected,
// OnDisconnectedFromServer, OnMasterServerEvent, OnFailedToConnectToMasterServer) reach the scripts
// on the main thread in the frame loop. The master server is a program of its own
// (stubs/MasterServer/masterserver.py) at MasterServer.ipAddress:port: one line a request over TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class RPC : Attribute
    {
    }

    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        All = 2,
        OthersBuffered = 5,
        AllBuffered = 6
    }

    public enum NetworkPeerType
    {
        Disconnected = 0,
        Server = 1,
        Client = 2,
        Connecting = 3
    }

    public enum NetworkConnectionError
    {
        InternalDirectConnectFailed = -5,
        EmptyConnectTarget = -4,
        IncorrectParameters = -3,
        CreateSocketOrThreadFailure = -2,
        AlreadyConnectedToAnotherServer = -1,
        NoError = 0,
        ConnectionFailed = 15,
        AlreadyConnectedToServer = 16,
        TooManyConnectedPlayers = 18,
        RSAPublicKeyMismatch = 21,
        ConnectionBanned = 22,
        InvalidPassword = 23,
        NATTargetNotConnected = 69,
        NATTargetConnectionLost = 71,
        NATPunchthroughFailed = 73
    }

    public enum NetworkDisconnection
    {
        LostConnection = 20,
        Disconnected = 19
    }

    public enum MasterServerEvent
    {
        RegistrationFailedGameName = 0,
        RegistrationFailedGameType = 1,
        RegistrationFailedNoServer = 2,
        RegistrationSucceeded = 3,
        HostListReceived = 4
    }

    public struct NetworkPlayer : IEquatable<NetworkPlayer>
    {
        internal int index;

        internal NetworkPlayer(int index) { this.index = index; }

        public string ipAddress { get { return Network.PlayerInfo(index).ip; } }
        public int port { get { return Network.PlayerInfo(index).port; } }
        public string guid { get { return Network.PlayerInfo(index).guid; } }
        public string externalIP { get { return ipAddress; } }
        public int externalPort { get { return port; } }

        public bool Equals(NetworkPlayer other) { return index == other.index; }
        public override bool Equals(object other) { return other is NetworkPlayer && Equals((NetworkPlayer)other); }
        public override int GetHashCode() { return index.GetHashCode(); }
        public override string ToString() { return index.ToString(); }
        public static bool operator ==(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.index == rhs.index; }
        public static bool operator !=(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.index != rhs.index; }
    }

    public struct NetworkViewID : IEquatable<NetworkViewID>
    {
        internal int id;

        public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return Network.player; } }

        public bool Equals(NetworkViewID other) { return id == other.id; }
        public override bool Equals(object other) { return other is NetworkViewID && Equals((NetworkViewID)other); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return "AllocatedID: " + id; }
        public static bool operator ==(NetworkViewID lhs, NetworkViewID rhs) { return lhs.id == rhs.id; }
        public static bool operator !=(NetworkViewID lhs, NetworkViewID rhs) { return lhs.id != rhs.id; }
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender { get; internal set; }
        public double timestamp { get; internal set; }
        public NetworkView networkView { get; internal set; }
    }

    public sealed class HostData
    {
        public bool useNat { get; set; }
        public string gameType { get; set; }
        public string gameName { get; set; }
        public int connectedPlayers { get; set; }
        public int playerLimit { get; set; }
        public string[] ip { get; set; }
        public int port { get; set; }
        public bool passwordProtected { get; set; }
        public string comment { get; set; }
        public string guid { get; set; }
    }

    public class NetworkView : Behaviour
    {
        public NetworkViewID viewID { get { return new NetworkViewID { id = Network.ViewId(gameObject) }; } }
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return Network.player; } }
        public Component observed { get; set; }
        public int group { get; set; }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (Network.CanSend(name)) Network.Send(this, name, mode, -1, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (Network.CanSend(name)) Network.Send(this, name, RPCMode.Others, target.index, args);
        }
    }

    public static class Network
    {
        internal struct PeerInfo
        {
            public string ip;
            public int port;
            public string guid;
        }

        /// <summary>One TCP connection to another program, with its reading thread.</summary>
        private sealed class Link
        {
            public TcpClient client;
            public NetworkStream stream;
            public int index;
            public bool closed;

            public void Write(byte[] frame)
            {
                lock (this)
                {
                    if (closed) return;
                    try
                    {
                        stream.Write(BitConverter.GetBytes(frame.Length), 0, 4);
                        stream.Write(frame, 0, frame.Length);
                    }
                    catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                    {
                    }
                }
            }

            /// <summary>The next frame; null when the connection ends.</summary>
            public byte[] Read()
            {
                byte[] size = ReadExactly(4);
                return size == null ? null : ReadExactly(BitConverter.ToInt32(size, 0));
            }

            private byte[] ReadExactly(int count)
            {
                var data = new byte[count];
                try
                {
                    for (int done = 0, n; done < count; done += n)
                        if ((n = stream.Read(data, done, count - done)) <= 0) return null;
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    return null;
                }
                return data;
            }

            public void Close()
            {
                lock (this) closed = true;
                client.Close();
            }
        }

        private const byte Hello = 1, Welcome = 2, Refused = 3, Call = 4, Bye = 5;

        private static readonly Dictionary<int, PeerInfo> peers = new Dictionary<int, PeerInfo>();
        private static readonly Dictionary<int, Link> links = new Dictionary<int, Link>();
        private static readonly List<KeyValuePair<int, byte[]>> buffered = new List<KeyValuePair<int, byte[]>>();
        private static readonly string processGuid = Guid.NewGuid().ToString("N").Substring(0, 16);
        private static TcpListener listener;
        // A new session (server, connect, disconnect) makes what the old one's threads hand back stale.
        private static int session;
        private static int localIndex;
        private static int nextIndex = 1;
        private static int listenPort;

        public static NetworkPeerType peerType { get; private set; }
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        public static string incomingPassword { get; set; } = "";
        public static string natFacilitatorIP { get; set; } = "127.0.0.1";
        public static int natFacilitatorPort { get; set; } = 50005;
        public static int maxConnections { get; set; }
        public static float sendRate { get; set; } = 15f;
        public static bool isMessageQueueRunning { get; set; } = true;
        public static double time { get { return Time.realtimeSinceStartup; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(localIndex); } }
        public static NetworkPlayer[] connections { get { return links.Keys.Select(i => new NetworkPlayer(i)).ToArray(); } }

        internal static PeerInfo PlayerInfo(int index)
        {
            PeerInfo info;
            if (peers.TryGetValue(index, out info)) return info;
            if (index == localIndex) return new PeerInfo { ip = LocalAddress(), port = listenPort, guid = processGuid };
            return new PeerInfo { ip = "0.0.0.0", port = 0, guid = "0" };
        }

        /// <summary>This machine's first IPv4 address that isn't loopback; 127.0.0.1 without one.</summary>
        internal static string LocalAddress()
        {
            try
            {
                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    foreach (var address in nic.GetIPProperties().UnicastAddresses)
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address.Address))
                            return address.Address.ToString();
                }
            }
            catch (NetworkInformationException)
            {
            }
            return "127.0.0.1";
        }

        /// <summary>True when one of this machine's IPv4 addresses is a public one.</summary>
        public static bool HavePublicAddress()
        {
            try
            {
                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up) continue;
                    foreach (var address in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(address.Address)) continue;
                        byte[] b = address.Address.GetAddressBytes();
                        bool isPrivate = b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168) || (b[0] == 169 && b[1] == 254) || (b[0] == 100 && b[1] >= 64 && b[1] <= 127);
                        if (!isPrivate) return true;
                    }
                }
            }
            catch (NetworkInformationException)
            {
            }
            return false;
        }

        /// <summary>Listens on the port (every address); each client that connects with the incoming password becomes a player.</summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            var socket = new TcpListener(IPAddress.Any, listenPort);
            try
            {
                if (peerType == NetworkPeerType.Disconnected) socket.Start();
            }
            catch (SocketException)
            {
            }
            if (!socket.Server.IsBound)
            {
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            listener = socket;
            maxConnections = connections;
            Network.listenPort = listenPort;
            localIndex = 0;
            nextIndex = 1;
            peers[0] = new PeerInfo { ip = LocalAddress(), port = listenPort, guid = processGuid };
            peerType = NetworkPeerType.Server;
            int s = ++session;
            MainThread.Post(() => { if (s == session) SendToAll("OnServerInitialized", null); });
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var link = new Link { client = socket.AcceptTcpClient() };
                        link.stream = link.client.GetStream();
                        new Thread(() => Serve(link, s)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        /// <summary>A client's connection on the server: its password first, then its frames.</summary>
        private static void Serve(Link link, int s)
        {
            byte[] hello = link.Read();
            if (hello == null || hello[0] != Hello) { link.Close(); return; }
            string password = new BinaryReader(new MemoryStream(hello, 1, hello.Length - 1)).ReadString();
            var remote = (IPEndPoint)link.client.Client.RemoteEndPoint;
            string ip = remote.Address.ToString();
            MainThread.Post(() =>
            {
                var error = s != session ? NetworkConnectionError.ConnectionFailed
                    : password != (incomingPassword ?? "") ? NetworkConnectionError.InvalidPassword
                    : links.Count >= maxConnections ? NetworkConnectionError.TooManyConnectedPlayers : NetworkConnectionError.NoError;
                if (error != NetworkConnectionError.NoError)
                {
                    link.Write(Frame(Refused, w => w.Write((int)error)));
                    link.Close();
                    return;
                }
                link.index = nextIndex++;
                peers[link.index] = new PeerInfo { ip = ip, port = remote.Port, guid = Guid.NewGuid().ToString("N").Substring(0, 16) };
                links[link.index] = link;
                link.Write(Frame(Welcome, w => { w.Write(link.index); w.Write(ip); }));
                foreach (var rpc in buffered) link.Write(rpc.Value);
                SendToAll("OnPlayerConnected", new NetworkPlayer(link.index));
            });
            Receive(link, s);
        }

        /// <summary>Hands each frame of the connection to the main thread; then its end.</summary>
        private static void Receive(Link link, int s)
        {
            byte[] frame;
            while ((frame = link.Read()) != null)
            {
                byte[] f = frame;
                MainThread.Post(() => { if (s == session && !link.closed) Handle(link, f); });
            }
            MainThread.Post(() => { if (s == session && !link.closed) Lost(link, NetworkDisconnection.LostConnection); });
        }

        public static NetworkConnectionError Connect(HostData hostData) { return Connect(hostData, ""); }

        public static NetworkConnectionError Connect(HostData hostData, string password)
        {
            if (hostData == null) throw new NullReferenceException();
            if (hostData.ip == null || hostData.ip.Length == 0 || string.IsNullOrEmpty(hostData.ip[0])) return NetworkConnectionError.EmptyConnectTarget;
            return Connect(hostData.ip[0], hostData.port, password);
        }

        public static NetworkConnectionError Connect(string IP, int remotePort) { return Connect(IP, remotePort, ""); }

        /// <summary>
        /// Connects to the server and gives the password; OnConnectedToServer when the server takes
        /// this client, OnFailedToConnect with the reason when it refuses or can't be reached.
        /// </summary>
        public static NetworkConnectionError Connect(string IP, int remotePort, string password)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            if (string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
            peerType = NetworkPeerType.Connecting;
            int s = ++session;
            new Thread(() =>
            {
                var link = new Link { client = new TcpClient(), index = 0 };
                byte[] answer = null;
                try
                {
                    if (!link.client.ConnectAsync(IP, remotePort).Wait(5000)) throw new SocketException();
                    link.stream = link.client.GetStream();
                    link.Write(Frame(Hello, w => w.Write(password ?? "")));
                    answer = link.Read();
                }
                catch (Exception e) when (e is SocketException || e is AggregateException || e is IOException || e is InvalidOperationException)
                {
                }
                var reader = answer == null ? null : new BinaryReader(new MemoryStream(answer, 1, answer.Length - 1));
                MainThread.Post(() =>
                {
                    if (s != session) { link.Close(); return; }
                    if (answer == null || answer[0] != Welcome)
                    {
                        link.Close();
                        peerType = NetworkPeerType.Disconnected;
                        SendToAll("OnFailedToConnect", answer == null ? NetworkConnectionError.ConnectionFailed : (NetworkConnectionError)reader.ReadInt32());
                        return;
                    }
                    localIndex = reader.ReadInt32();
                    peers[localIndex] = new PeerInfo { ip = reader.ReadString(), port = ((IPEndPoint)link.client.Client.LocalEndPoint).Port, guid = processGuid };
                    peers[0] = new PeerInfo { ip = IP, port = remotePort, guid = "server" };
                    links[0] = link;
                    peerType = NetworkPeerType.Client;
                    SendToAll("OnConnectedToServer", null);
                });
                if (answer != null && answer[0] == Welcome) Receive(link, s);
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect() { Disconnect(200); }

        /// <summary>Ends the session: the others hear it (a server's clients and a client's server), then OnDisconnectedFromServer here.</summary>
        public static void Disconnect(int timeout)
        {
            if (peerType == NetworkPeerType.Disconnected) return;
            bool wasServer = isServer;
            Close();
            if (wasServer) MasterServer.UnregisterHost();
            SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        private static void Close()
        {
            session++;
            foreach (var link in links.Values.ToArray()) { link.Write(Frame(Bye, w => { })); link.Close(); }
            if (listener != null) listener.Stop();
            listener = null;
            peerType = NetworkPeerType.Disconnected;
            links.Clear();
            peers.Clear();
            buffered.Clear();
            localIndex = 0;
        }

        /// <summary>On a server: drops that client (it hears of it if asked), OnPlayerDisconnected here.</summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            Link link;
            if (!links.TryGetValue(target.index, out link)) return;
            if (sendDisconnectionNotification) link.Write(Frame(Bye, w => { }));
            Lost(link, NetworkDisconnection.Disconnected);
        }

        /// <summary>Drops the buffered RPCs that came from the player.</summary>
        public static void RemoveRPCs(NetworkPlayer playerToRemove)
        {
            buffered.RemoveAll(r => r.Key == playerToRemove.index);
        }

        /// <summary>Objects made with Network.Instantiate; none are made here, so there is nothing to destroy.</summary>
        public static void DestroyPlayerObjects(NetworkPlayer playerToDestroy)
        {
        }

        private static void Lost(Link link, NetworkDisconnection how)
        {
            link.Close();
            links.Remove(link.index);
            if (isServer)
            {
                SendToAll("OnPlayerDisconnected", new NetworkPlayer(link.index));
                peers.Remove(link.index);
                return;
            }
            session++;
            peerType = NetworkPeerType.Disconnected;
            peers.Clear();
            localIndex = 0;
            SendToAll("OnDisconnectedFromServer", how);
        }

        internal static bool CanSend(string name)
        {
            if (peerType == NetworkPeerType.Server || peerType == NetworkPeerType.Client) return true;
            Debug.LogError("Can't send RPC function since no connection was started.");
            return false;
        }

        /// <summary>The view's id: a hash of its object's path, "(Clone)" left out, so that every program's copy of one template has the same.</summary>
        internal static int ViewId(GameObject go)
        {
            uint hash = 2166136261;
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (char c in t.gameObject.name.Replace("(Clone)", "") + "/") hash = (hash ^ c) * 16777619;
            return (int)(hash & 0x7fffffff) | 1;
        }

        /// <summary>
        /// An RPC from this program: to the player numbered target (-1: by mode), to this program's
        /// view where the mode or target includes it, to the others over the connections.
        /// </summary>
        internal static void Send(NetworkView view, string name, RPCMode mode, int target, object[] args)
        {
            args = args ?? new object[0];
            byte[] frame;
            try
            {
                frame = Frame(Call, w =>
                {
                    w.Write(localIndex);
                    w.Write(player.ipAddress);
                    w.Write(target);
                    w.Write((int)mode);
                    w.Write(view.viewID.id);
                    w.Write(name);
                    w.Write(args.Length);
                    foreach (object a in args) WriteArg(w, a);
                });
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Sending RPC '" + name + "' failed: " + e.Message);
                return;
            }
            if (links.Count > 0) Debug.Log("RPC sent: " + name + " on " + view.gameObject.name + " to " + (target >= 0 ? "player " + target : mode.ToString()));
            if (target >= 0)
            {
                if (target == localIndex) Deliver(view, name, player, args);
                else Forward(frame, isServer ? target : 0, -1);
                return;
            }
            bool all = mode == RPCMode.All || mode == RPCMode.AllBuffered;
            if (all || (mode == RPCMode.Server && isServer)) Deliver(view, name, player, args);
            if (mode != RPCMode.Server || !isServer) Forward(frame, -1, -1);
            if (isServer && (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered)) buffered.Add(new KeyValuePair<int, byte[]>(localIndex, frame));
        }

        /// <summary>Sends the frame to that player's connection, or (to -1) to every connection but the one of except.</summary>
        private static void Forward(byte[] frame, int to, int except)
        {
            Link link;
            if (to >= 0) { if (links.TryGetValue(to, out link)) link.Write(frame); }
            else foreach (var l in links.Values) if (l.index != except) l.Write(frame);
        }

        /// <summary>A frame from the other side, on the main thread.</summary>
        private static void Handle(Link link, byte[] frame)
        {
            if (frame[0] == Bye) { Lost(link, NetworkDisconnection.Disconnected); return; }
            if (frame[0] != Call) return;
            var r = new BinaryReader(new MemoryStream(frame, 1, frame.Length - 1));
            int sender = r.ReadInt32();
            string senderIp = r.ReadString();
            int target = r.ReadInt32();
            var mode = (RPCMode)r.ReadInt32();
            int viewId = r.ReadInt32();
            string name = r.ReadString();
            var args = new object[r.ReadInt32()];
            for (int i = 0; i < args.Length; i++) args[i] = ReadArg(r);
            if (isServer)
            {
                sender = link.index;
                if (target > 0) { Forward(frame, target, -1); return; }
                if (target < 0 && mode != RPCMode.Server) Forward(frame, -1, sender);
                if (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered) buffered.Add(new KeyValuePair<int, byte[]>(sender, frame));
            }
            else if (!peers.ContainsKey(sender))
                peers[sender] = new PeerInfo { ip = senderIp, guid = "0" };
            var view = EngineHost.AllGameObjects().Select(g => g.GetComponent<NetworkView>()).FirstOrDefault(v => v != null && v.viewID.id == viewId);
            if (view == null) Debug.LogError("Could't invoke RPC function '" + name + "' because the networkView '" + viewId + "' doesn't exist");
            else Deliver(view, name, new NetworkPlayer(sender), args);
        }

        private static byte[] Frame(byte kind, Action<BinaryWriter> write)
        {
            var data = new MemoryStream();
            var w = new BinaryWriter(data, Encoding.UTF8);
            w.Write(kind);
            write(w);
            w.Flush();
            return data.ToArray();
        }

        private static void WriteArg(BinaryWriter w, object a)
        {
            if (a is string) { w.Write((byte)1); w.Write((string)a); }
            else if (a is int) { w.Write((byte)2); w.Write((int)a); }
            else if (a is float) { w.Write((byte)3); w.Write((float)a); }
            else if (a is bool) { w.Write((byte)4); w.Write((bool)a); }
            else if (a is Vector3) { var v = (Vector3)a; w.Write((byte)5); w.Write(v.x); w.Write(v.y); w.Write(v.z); }
            else if (a is Quaternion) { var q = (Quaternion)a; w.Write((byte)6); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
            else if (a is NetworkPlayer) { w.Write((byte)7); w.Write(((NetworkPlayer)a).index); }
            else if (a is NetworkViewID) { w.Write((byte)8); w.Write(((NetworkViewID)a).id); }
            else throw new ArgumentException("the parameter type " + (a == null ? "null" : a.GetType().Name) + " is not supported");
        }

        private static object ReadArg(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1: return r.ReadString();
                case 2: return r.ReadInt32();
                case 3: return r.ReadSingle();
                case 4: return r.ReadBoolean();
                case 5: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 6: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 7: return new NetworkPlayer(r.ReadInt32());
                default: return new NetworkViewID { id = r.ReadInt32() };
            }
        }

        /// <summary>Calls the [RPC] method of that name on the view's game object, with the arguments and, where it takes one, a NetworkMessageInfo.</summary>
        internal static void Deliver(NetworkView view, string name, NetworkPlayer sender, object[] args)
        {
            args = args ?? new object[0];
            var info = new NetworkMessageInfo { sender = sender, timestamp = time, networkView = view };
            bool found = false;
            foreach (var mb in view.gameObject.GetComponents<MonoBehaviour>())
            {
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name) continue;
                        var ps = m.GetParameters();
                        object[] callArgs;
                        if (ps.Length == args.Length) callArgs = args;
                        else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo)) callArgs = args.Concat(new object[] { info }).ToArray();
                        else continue;
                        found = true;
                        if (!m.IsDefined(typeof(RPC), true))
                        {
                            Debug.LogError("RPC call failed because the function '" + name + "' in '" + t.Name + "' is not marked with the [RPC] attribute");
                            continue;
                        }
                        try
                        {
                            Debug.Log("RPC handled: " + name + " by " + t.Name + " from player " + sender);
                            m.Invoke(mb, callArgs);
                        }
                        catch (TargetInvocationException e)
                        {
                            EngineHost.exceptions.Add(e.InnerException ?? e);
                            Debug.LogException(e.InnerException ?? e);
                        }
                        catch (ArgumentException)
                        {
                            Debug.LogError("Sending RPC '" + name + "' failed because the number or type of parameters doesn't match the RPC declaration");
                        }
                    }
                }
            }
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + view.gameObject.name + "'");
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (var go in EngineHost.AllGameObjects().ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb && mb.enabled) EngineHost.Call(mb, message, arg);
            }
        }

        /// <summary>Back to no connection (closed without callbacks), for a fresh run in the same process.</summary>
        public static void Reset()
        {
            Close();
            nextIndex = 1;
            MasterServer.Reset();
        }
    }

    /// <summary>
    /// The master server, a program of its own (stubs/MasterServer/masterserver.py) at ipAddress:port:
    /// a host stays registered while its registration's connection is open; a host list is one request.
    /// </summary>
    public static class MasterServer
    {
        private static HostData[] received = new HostData[0];
        private static TcpClient registration;

        public static string ipAddress { get; set; } = "127.0.0.1";
        public static int port { get; set; } = 23466;
        public static int updateRate { get; set; } = 60;
        public static bool dedicatedServer { get; set; }

        public static void RegisterHost(string gameTypeName, string gameName) { RegisterHost(gameTypeName, gameName, ""); }

        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            if (!Network.isServer)
            {
                Debug.LogError("It's not possible to register a host until it is running.");
                MainThread.Post(() => Network.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer));
                return;
            }
            if (string.IsNullOrEmpty(gameTypeName))
            {
                MainThread.Post(() => Network.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationFailedGameType));
                return;
            }
            if (string.IsNullOrEmpty(gameName))
            {
                MainThread.Post(() => Network.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationFailedGameName));
                return;
            }
            UnregisterHost();
            // The master server takes the host's address from the connection.
            string line = Line("REGISTER", gameTypeName, gameName, comment, Network.player.port.ToString(), Network.maxConnections.ToString(),
                (1 + Network.connections.Length).ToString(), string.IsNullOrEmpty(Network.incomingPassword) ? "0" : "1", Network.player.guid);
            var client = registration = new TcpClient();
            Request(client, line, answer => Network.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded), true);
        }

        public static void UnregisterHost()
        {
            if (registration != null) registration.Close();
            registration = null;
        }

        /// <summary>The hosts of that game type arrive (OnMasterServerEvent HostListReceived).</summary>
        public static void RequestHostList(string gameTypeName)
        {
            Request(new TcpClient(), Line("LIST", gameTypeName), answer =>
            {
                received = answer.Select(l => l.Split('\t')).Where(f => f.Length == 9).Select(f => new HostData
                {
                    ip = new[] { f[0] },
                    gameType = f[1],
                    gameName = f[2],
                    comment = f[3],
                    port = int.Parse(f[4]),
                    playerLimit = int.Parse(f[5]),
                    connectedPlayers = int.Parse(f[6]),
                    passwordProtected = f[7] == "1",
                    guid = f[8]
                }).ToArray();
                Network.SendToAll("OnMasterServerEvent", MasterServerEvent.HostListReceived);
            }, false);
        }

        public static HostData[] PollHostList() { return (HostData[])received.Clone(); }

        public static void ClearHostList() { received = new HostData[0]; }

        private static string Line(params string[] fields)
        {
            return string.Join("\t", fields.Select(f => (f ?? "").Replace('\t', ' ').Replace('\n', ' '))) + "\n";
        }

        /// <summary>Sends the request line, reads the answer's lines up to an empty one and hands them to the main thread; keep: the connection stays open.</summary>
        private static void Request(TcpClient client, string line, Action<List<string>> done, bool keep)
        {
            string host = ipAddress;
            int p = port;
            new Thread(() =>
            {
                var answer = new List<string>();
                try
                {
                    if (!client.ConnectAsync(host, p).Wait(5000)) throw new SocketException();
                    var stream = client.GetStream();
                    byte[] bytes = Encoding.UTF8.GetBytes(line);
                    stream.Write(bytes, 0, bytes.Length);
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    string l;
                    while (!string.IsNullOrEmpty(l = reader.ReadLine())) answer.Add(l);
                    if (l == null) throw new IOException();
                }
                catch (Exception e) when (e is SocketException || e is AggregateException || e is IOException || e is ObjectDisposedException)
                {
                    client.Close();
                    MainThread.Post(() => Network.SendToAll("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed));
                    return;
                }
                if (!keep) client.Close();
                MainThread.Post(() => done(answer));
            }) { IsBackground = true }.Start();
        }

        internal static void Reset()
        {
            UnregisterHost();
            received = new HostData[0];
        }
    }
}
