// Stand-in for the engine (UnityEngine): the legacy networking (Network, NetworkView and the [RPC]
// attribute, NetworkPlayer, NetworkMessageInfo, HostData, MasterServer and their enums). It works
// inside this one process: a server is started here, RPCs for this peer are delivered to the
// components here by method name (methods marked [RPC], with an optional NetworkMessageInfo last),
// RPCs for other peers are recorded in Network.sentRPCs, and the master server is a host list kept
// here. No other peer exists unless the start or a test adds one (Network.AddRemotePlayer,
// Network.AddReachableServer, Network.ReceiveRPC); a connection to any other server fails, as to a
// server that doesn't answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;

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

    /// <summary>An RPC that this peer sent to another peer.</summary>
    public sealed class SentRPC
    {
        public string method;
        public string gameObject;
        /// <summary>The receiving peer; null for every other peer (RPCMode.Others and the buffered modes).</summary>
        public NetworkPlayer? target;
        public RPCMode mode;
        public object[] args;
    }

    public class NetworkView : Behaviour
    {
        private static int nextViewId = 1;
        private readonly NetworkViewID id = new NetworkViewID { id = nextViewId++ };

        public NetworkViewID viewID { get { return id; } }
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return Network.player; } }
        public Component observed { get; set; }
        public int group { get; set; }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (!Network.CanSend(name)) return;
            bool local = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
            bool remote = mode != RPCMode.Server || !Network.isServer;
            if (remote && Network.HasOtherPeers)
                Network.Record(new SentRPC { method = name, gameObject = gameObject.name, target = mode == RPCMode.Server ? new NetworkPlayer(0) : (NetworkPlayer?)null, mode = mode, args = args });
            if (local) Network.Deliver(this, name, Network.player, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (!Network.CanSend(name)) return;
            if (target == Network.player) Network.Deliver(this, name, target, args);
            else Network.Record(new SentRPC { method = name, gameObject = gameObject.name, target = target, mode = RPCMode.Others, args = args });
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

        private static readonly Dictionary<int, PeerInfo> peers = new Dictionary<int, PeerInfo>();
        private static readonly List<NetworkPlayer> remotePlayers = new List<NetworkPlayer>();
        private static readonly Dictionary<string, string> reachableServers = new Dictionary<string, string>();
        private static readonly string processGuid = Guid.NewGuid().ToString("N").Substring(0, 16);
        private static int localIndex;
        private static int nextIndex = 1;
        private static int listenPort;

        /// <summary>Every RPC that this peer sent to another peer, in order.</summary>
        public static readonly List<SentRPC> sentRPCs = new List<SentRPC>();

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
        public static NetworkPlayer[] connections { get { return remotePlayers.ToArray(); } }

        internal static bool HasOtherPeers { get { return remotePlayers.Count > 0; } }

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

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peerType != NetworkPeerType.Disconnected)
            {
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            maxConnections = connections;
            Network.listenPort = listenPort;
            localIndex = 0;
            peers[0] = new PeerInfo { ip = LocalAddress(), port = listenPort, guid = processGuid };
            peerType = NetworkPeerType.Server;
            MainThread.Post(() => { if (isServer) SendToAll("OnServerInitialized", null); });
            return NetworkConnectionError.NoError;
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
        /// Succeeds (OnConnectedToServer next frame) only for a server that the start or a test made
        /// reachable with AddReachableServer; any other fails next frame with OnFailedToConnect.
        /// </summary>
        public static NetworkConnectionError Connect(string IP, int remotePort, string password)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            if (string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
            peerType = NetworkPeerType.Connecting;
            string expected;
            bool reachable = reachableServers.TryGetValue(IP + ":" + remotePort, out expected);
            MainThread.Post(() =>
            {
                if (peerType != NetworkPeerType.Connecting) return;
                if (!reachable || (expected ?? "") != (password ?? ""))
                {
                    peerType = NetworkPeerType.Disconnected;
                    SendToAll("OnFailedToConnect", reachable ? NetworkConnectionError.InvalidPassword : NetworkConnectionError.ConnectionFailed);
                    return;
                }
                peerType = NetworkPeerType.Client;
                peers[0] = new PeerInfo { ip = IP, port = remotePort, guid = "server" };
                remotePlayers.Add(new NetworkPlayer(0));
                localIndex = nextIndex++;
                peers[localIndex] = new PeerInfo { ip = LocalAddress(), port = remotePort, guid = processGuid };
                SendToAll("OnConnectedToServer", null);
            });
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect() { Disconnect(200); }

        public static void Disconnect(int timeout)
        {
            if (peerType == NetworkPeerType.Disconnected) return;
            bool wasServer = isServer;
            peerType = NetworkPeerType.Disconnected;
            remotePlayers.Clear();
            peers.Clear();
            localIndex = 0;
            if (wasServer) MasterServer.UnregisterHost();
            SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            RemoveRemotePlayer(target);
        }

        /// <summary>Drops the buffered RPCs that came from the player.</summary>
        public static void RemoveRPCs(NetworkPlayer playerToRemove)
        {
            buffered.RemoveAll(r => r.Key == playerToRemove);
        }

        /// <summary>Objects made with Network.Instantiate; none are made here, so there is nothing to destroy.</summary>
        public static void DestroyPlayerObjects(NetworkPlayer playerToDestroy)
        {
        }

        private static readonly List<KeyValuePair<NetworkPlayer, SentRPC>> buffered = new List<KeyValuePair<NetworkPlayer, SentRPC>>();

        internal static bool CanSend(string name)
        {
            if (peerType == NetworkPeerType.Server || peerType == NetworkPeerType.Client) return true;
            Debug.LogError("Can't send RPC function since no connection was started.");
            return false;
        }

        internal static void Record(SentRPC rpc)
        {
            Debug.Log("RPC sent: " + rpc.method + " on " + rpc.gameObject + " to " + (rpc.target.HasValue ? "player " + rpc.target.Value : rpc.mode.ToString()));
            sentRPCs.Add(rpc);
            if (rpc.mode == RPCMode.AllBuffered || rpc.mode == RPCMode.OthersBuffered) buffered.Add(new KeyValuePair<NetworkPlayer, SentRPC>(player, rpc));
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

        // The start's and the tests' side: the other peers that a run can have.

        /// <summary>On a server: a client connects (OnPlayerConnected); the buffered RPCs are sent to it.</summary>
        public static NetworkPlayer AddRemotePlayer(string ipAddress)
        {
            if (!isServer) throw new InvalidOperationException("No server is running in this process");
            var p = new NetworkPlayer(nextIndex++);
            peers[p.index] = new PeerInfo { ip = ipAddress, port = listenPort, guid = Guid.NewGuid().ToString("N").Substring(0, 16) };
            remotePlayers.Add(p);
            foreach (var rpc in buffered.Select(b => b.Value).ToArray())
                sentRPCs.Add(new SentRPC { method = rpc.method, gameObject = rpc.gameObject, target = p, mode = rpc.mode, args = rpc.args });
            SendToAll("OnPlayerConnected", p);
            return p;
        }

        /// <summary>On a server: the client leaves (OnPlayerDisconnected).</summary>
        public static void RemoveRemotePlayer(NetworkPlayer p)
        {
            if (!remotePlayers.Remove(p)) return;
            SendToAll("OnPlayerDisconnected", p);
            peers.Remove(p.index);
        }

        /// <summary>Makes a server at that address reachable for Connect, with that password ("" for none).</summary>
        public static void AddReachableServer(string ip, int port, string password)
        {
            reachableServers[ip + ":" + port] = password ?? "";
        }

        /// <summary>An RPC from another peer arrives at the view.</summary>
        public static void ReceiveRPC(NetworkView view, string name, NetworkPlayer sender, params object[] args)
        {
            Deliver(view, name, sender, args);
        }

        /// <summary>Back to no connection and no peers, for a fresh run in the same process.</summary>
        public static void Reset()
        {
            peerType = NetworkPeerType.Disconnected;
            peers.Clear();
            remotePlayers.Clear();
            reachableServers.Clear();
            buffered.Clear();
            sentRPCs.Clear();
            localIndex = 0;
            nextIndex = 1;
            MasterServer.Reset();
        }
    }

    /// <summary>The master server: a host list kept in this process (the address settings are kept, nothing is sent).</summary>
    public static class MasterServer
    {
        private static readonly List<HostData> registered = new List<HostData>();
        private static HostData[] received = new HostData[0];
        private static HostData own;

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
            if (own != null) registered.Remove(own);
            own = new HostData
            {
                gameType = gameTypeName,
                gameName = gameName,
                comment = comment,
                ip = new[] { Network.player.ipAddress },
                port = Network.player.port,
                guid = Network.player.guid,
                playerLimit = Network.maxConnections,
                connectedPlayers = 1 + Network.connections.Length,
                passwordProtected = !string.IsNullOrEmpty(Network.incomingPassword),
                useNat = false
            };
            registered.Add(own);
            MainThread.Post(() => Network.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
        }

        public static void UnregisterHost()
        {
            if (own != null) registered.Remove(own);
            own = null;
        }

        /// <summary>The hosts of that game type arrive next frame (OnMasterServerEvent HostListReceived).</summary>
        public static void RequestHostList(string gameTypeName)
        {
            HostData[] list = registered.Where(h => h.gameType == gameTypeName).ToArray();
            MainThread.Post(() =>
            {
                received = list;
                Network.SendToAll("OnMasterServerEvent", MasterServerEvent.HostListReceived);
            });
        }

        public static HostData[] PollHostList() { return (HostData[])received.Clone(); }

        public static void ClearHostList() { received = new HostData[0]; }

        /// <summary>A host that another process registered, for the start and the tests.</summary>
        public static void AddHost(HostData host) { registered.Add(host); }

        internal static void Reset()
        {
            registered.Clear();
            received = new HostData[0];
            own = null;
        }
    }
}
