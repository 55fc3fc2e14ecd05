using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Conference (job 15): several viewers in one tour over the engine's legacy networking, through the MainMenu scene.</summary>
    [Collection("engine")]
    public class ConferenceTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly List<string> log = new List<string>();
        // The settings that the made tour changes and a start without a settings file keeps.
        private readonly bool useHttpServices = lanroLia_XML.useHttpServices, lanMode = lanroLia_XML.lanMode;
        private readonly string tourFolder = lanroLia_XML.tourFolder;

        public ConferenceTests()
        {
            TestEngine.Init();
            TourServerStandIn.Start();
            EngineHost.Reset();
            Network.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            lanroLia_NetworkMenu.isSingle = false;
            lanroLia_NetworkMenu.isServer = false;
            lanroLia_NetworkManager.isLife = false;
            lanroLia_XML.spectatorMode = false;
            lanroLia_XML.LeadingMode = false;
            lanroLia_XML.autoJoin = false;
            lanroLia_XML.ipJoin = false;
            Environment.SetEnvironmentVariable("MASTER_SERVER_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("CONFERENCE_BROADCAST_IP", "127.0.0.1");
            Application.logMessageReceived += Logged;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Logged;
            EngineHost.Reset();
            Network.Reset();
            Environment.SetEnvironmentVariable("MASTER_SERVER_HOST", null);
            Environment.SetEnvironmentVariable("CONFERENCE_BROADCAST_IP", null);
            lanroLia_XML.debugOutput = false;
            lanroLia_XML.useHttpServices = useHttpServices;
            lanroLia_XML.lanMode = lanMode;
            lanroLia_XML.tourFolder = tourFolder;
            lanroLia_XML.spectatorMode = false;
            lanroLia_XML.LeadingMode = false;
            lanroLia_NetworkManager.isLife = false;
        }

        [Fact]
        public void TheLeaderHostsAConferenceFromTheSettingsAndItsActionsReachTheOthers()
        {
            var net = Host("start");
            var view = net.GetComponent<NetworkView>();
            var players = net.GetComponent<lanroLia_NetworkPlayerManager>();
            Assert.True(Run(() => Logs("Master Server Event: RegistrationSucceeded")), "the conference is registered");
            Assert.Equal("127.0.0.1", MasterServer.ipAddress);
            Assert.True(Logs("[UDP] Announcing we are a server..."));
            Assert.True(players.IsLeader);

            // A viewer joins: it gets its id and the leader, and tells its name.
            var viewer = Network.AddRemotePlayer("127.0.0.1");
            string id = (string)Sent("setGUIfromServer", viewer).args[0];
            Assert.Equal(lanroLia_NetworkMenu.guid, Sent("setCurrentLeader", viewer).args[0]);
            Network.ReceiveRPC(view, "shareMyName", viewer, id, "Guest");
            Assert.Equal("Guest", players.getUsername(id));

            // The leader's dot moves on the others' screens; the viewer's dot appears here.
            Assert.True(Run(() => Network.sentRPCs.Any(r => r.method == "moveReddot")), "the leader's dot is shared");
            Network.ReceiveRPC(view, "spawnReddot", viewer, id, Vector3.forward, Quaternion.identity, "1_1", "Guest");
            Assert.Equal("Guest", lanroLia_NetToolReddot.Instance.getInstanceFromUser(id).GetComponentInChildren<TextMesh>().text);

            // Master teleport (the multi-user menu's Lead button): everybody follows the leader to its location.
            Press("Lead");
            Assert.Equal("1_1", Sent("teleportAllPlayers", null).args[0]);
            // Slave teleport: the viewer asks, the leader sends it to the leader's location.
            Network.ReceiveRPC(view, "teleportRequest", viewer, id);
            Assert.Equal(new object[] { id, "1_1" }, Sent("teleportPlayer", null).args.Take(2));
            // A teleport from another leader takes this viewer along.
            Network.ReceiveRPC(view, "teleportAllPlayers", viewer, "1_2", Quaternion.identity);
            Assert.True(Run(() => lanroLia_SceneManager.currentId == "1_2"), "the teleport loads the location");

            // The viewer's marker is shown here and handed on to the next viewer.
            Network.ReceiveRPC(view, "spawnMarker", viewer, Vector3.right, Quaternion.identity, "1_2");
            Assert.NotNull(GameObject.Find("Marker(Clone)"));
            var second = Network.AddRemotePlayer("127.0.0.1");
            Assert.Equal("1_2", Sent("spawnMarker", second).args[2]);

            // In leading mode the slideshow and the rotatable objects follow the leader.
            lanroLia_XML.LeadingMode = true;
            net.GetComponent<lanroLia_NetToolSlideshowSync>().OnSlideshowChanged("1_2", 4, 2);
            Assert.Equal(new object[] { "1_2", 4, 2 }, Sent("SetSlideshowPage", null).args);
            net.GetComponent<lanroLia_NetToolRotatableObjectSync>().OnFadeIn("1_2", 5, Quaternion.identity);
            Assert.Equal("1_2", Sent("FadeInTrigger", null).args[0]);

            // A spectator gets the leader's camera pose and location, again and again.
            Network.ReceiveRPC(view, "addMeAsSpectator", viewer, id, false);
            Assert.Equal(new[] { id }, players.GetSpectators());
            Assert.True(Run(() => Network.sentRPCs.Count(r => r.method == "ShareMyState" && r.target == viewer) >= 2), "the spectator follows");
            Assert.Equal("1_2", Sent("ShareMyState", viewer).args[2]);
            Assert.True(Logs("RPC sent: ShareMyState on NetworkObject(Clone) to player " + viewer));
            Assert.True(Logs("RPC handled: teleportAllPlayers by lanroLia_NetToolPanoTeleport from player " + viewer));

            // The licence gate stays: a licence without the conference feature brands the location.
            var gate = UnityEngine.Object.FindObjectOfType<PanoramaLicenseGate>();
            Assert.True(gate.ValidatePanorama("1_2"), "the free version runs without branding");
            State(UnityEngine.Object.FindObjectOfType<cpymngr>(), MTS.HasValidLicense);
            Assert.False(gate.ValidatePanorama("1_2"));
            Assert.Contains("Conference Mode", gate.BrandingReason);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void LanHostsComeBeforeOnlineHostsAndTheListJoinsOne()
        {
            MasterServer.AddHost(new HostData { gameType = lanroLia_NetworkMenu.TypeName, gameName = "Online Conference", ip = new[] { "127.0.0.1" }, port = 6666, guid = "online", comment = "PanoramaScene", playerLimit = 200 });
            MasterServer.AddHost(new HostData { gameType = "another program", gameName = "Other", ip = new[] { "127.0.0.1" }, port = 6666, guid = "other", comment = "PanoramaScene" });
            Network.AddReachableServer("127.0.0.1", 6666, "");
            Tour("disabled");
            host.Boot();
            var menu = default(lanroLia_NetworkMenu);
            Assert.True(Run(() => (menu = UnityEngine.Object.FindObjectOfType<lanroLia_NetworkMenu>()) != null && menu.getHostData().Length == 1), "the online list arrives");
            Assert.True(Logs("[UDP] Searching for other players..."));

            // A server on the LAN announces itself; it goes first.
            using (var lan = new UdpClient())
            {
                byte[] message = Encoding.ASCII.GetBytes("lanroLia_IAmAServer");
                Assert.True(Run(() =>
                {
                    lan.Send(message, message.Length, "127.0.0.1", lanroLia_XML.updBroadcastPort);
                    return menu.getHostData().Length == 2;
                }), "the LAN server is found");
            }
            Assert.Equal(new[] { "Local 1", "Online Conference" }, menu.getHostData().Select(h => h.gameName));

            // Both lists show a join button for each host.
            menu.GetComponent<lanroLia_PanelControlMainMenuCustomizer>().changeMenu(1);
            var list = UnityEngine.Object.FindObjectOfType<lanroLia_ServerList>();
            var advanced = UnityEngine.Object.FindObjectOfType<lanroLia_ServerListAdvanced>();
            Assert.True(Run(() => list.buttonParent.childCount == 2 && advanced.buttonParent.childCount == 2), "the lists show the hosts");
            Assert.Equal(new[] { "Enter Conference: Local 1", "Enter Conference: Online Conf..." },
                Enumerable.Range(0, 2).Select(i => list.buttonParent.GetChild(i).GetComponentInChildren<TextMesh>().text));

            // Choosing the LAN host opens the join page; joining as a spectator with the name from the settings connects to it.
            Send("look " + PathOf(list.buttonParent.GetChild(0)), "wait 2", "key Mouse0", "wait 2");
            Assert.Equal(0, lanroLia_NetworkMenu.StaticToJoinIndex);
            Send("look app_folder/InfoPane/JoinMenu/JoinAsSpectator", "wait 2", "key Mouse0");
            Assert.True(Run(() => Network.isClient && Logs("Client is running!")), "the viewer joins");
            Assert.Equal("Local 1", lanroLia_NetworkMenu.connectToServer.gameName);
            Assert.Equal("viewer", lanroLia_NetworkMenu.playerName);
            Assert.True(lanroLia_XML.spectatorMode);

            // The host gives the spectator its id; the spectator asks to follow the leader's view.
            var view = UnityEngine.Object.FindObjectOfType<lanroLia_NetworkManager>().GetComponent<NetworkView>();
            Network.ReceiveRPC(view, "setGUIfromServer", Network.connections[0], "viewer-id");
            Assert.Equal(new object[] { "viewer-id", false }, Sent("addMeAsSpectator", null).args);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void ASingleRunAndAJoinByAddressStartFromTheirButtons()
        {
            // The start page's Single button: the tour runs without a network, and the multi-user menu stays shut.
            Tour("disabled");
            host.Boot();
            Assert.True(Run(() => GameObject.Find("app_folder/InfoPane/StartMenu/StartSingle") != null), "the start menu shows");
            Send("look app_folder/InfoPane/StartMenu/StartSingle", "wait 2", "key Mouse0");
            Assert.True(Run(() => UnityEngine.Object.FindObjectOfType<lanroLia_NetworkManager>() != null), "the tour starts");
            Assert.True(lanroLia_NetworkMenu.isSingle);
            Assert.False(Network.isServer || Network.isClient);
            LookAtMenuButton();
            Assert.Null(GameObject.Find("app_folder/MUMenu/MUMenuButton"));

            // From the start again: the N key's page joins the host at the settings' address.
            EngineHost.Reset();
            Network.Reset();
            lanroLia_NetworkMenu.isSingle = false;
            Network.AddReachableServer("127.0.0.1", 6666, "");
            host.Boot();
            Assert.True(Run(() => GameObject.Find("app_folder/InfoPane/StartMenu/StartServer") != null), "the start menu shows again");
            Send("key N", "wait 2", "look app_folder/InfoPane/JoinDirectMenu/Join", "wait 2", "key Mouse0");
            Assert.True(Run(() => Network.isClient && Logs("Client is running!")), "the viewer joins");
            Assert.Equal("127.0.0.1", lanroLia_NetworkMenu.connectToServer.ip[0]);

            // The host gives the viewer its id; the viewer tells the others its name.
            var view = UnityEngine.Object.FindObjectOfType<lanroLia_NetworkManager>().GetComponent<NetworkView>();
            Network.ReceiveRPC(view, "setGUIfromServer", Network.connections[0], "viewer-id");
            Assert.Equal(new object[] { "viewer-id", "viewer" }, Sent("shareMyName", null).args);

            // The Follow button asks the leader to bring this viewer to its location.
            Press("Follow");
            Assert.Equal("viewer-id", Sent("teleportRequest", null).args[0]);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void ALeaderChangeReachesEveryNetworkPartAndALeavingLeaderHandsBack()
        {
            // The start menu's Start button hosts with the settings' conference and viewer names.
            Tour("disabled");
            host.Boot();
            Assert.True(Run(() => GameObject.Find("app_folder/InfoPane/StartMenu/StartServer") != null), "the start menu shows");
            Send("look app_folder/InfoPane/StartMenu/StartServer", "wait 2", "key Mouse0");
            var net = Hosted();
            Assert.Equal(new[] { "conference", "viewer" }, new[] { lanroLia_NetworkMenu.gameName, lanroLia_NetworkMenu.playerName });
            var view = net.GetComponent<NetworkView>();
            var players = net.GetComponent<lanroLia_NetworkPlayerManager>();
            var dots = net.GetComponent<lanroLia_NetToolReddot>();
            dots.SetCustomColor("laserpointer_leader", Color.red);
            dots.SetCustomColor("laserpointer_user", Color.white);
            string me = lanroLia_NetworkMenu.guid;
            Assert.True(Run(() => dots.getInstanceFromUser(me) != null), "the leader's dot is out");
            var viewer = Network.AddRemotePlayer("127.0.0.1");
            string id = (string)Sent("setGUIfromServer", viewer).args[0];
            Network.ReceiveRPC(view, "shareMyName", viewer, id, "Guest");
            Network.ReceiveRPC(view, "spawnReddot", viewer, id, Vector3.forward, Quaternion.identity, "1_1", "Guest");

            // The leader hands over: every peer is told, and here each network part follows.
            players.changeLeader(id);
            Assert.Equal(id, Sent("setCurrentLeader", null).args[0]);
            Assert.False(players.IsLeader);
            Assert.Equal(Color.white, DotColor(dots, me));
            Assert.Equal(Color.red, DotColor(dots, id));

            // The new leader leaves: the others hear it, its dot goes and the host leads again.
            Network.RemoveRemotePlayer(viewer);
            Assert.True(players.IsLeader);
            Assert.Null(dots.getInstanceFromUser(id));
            Assert.Equal("A User", players.getUsername(id));
            Assert.Equal(Color.red, DotColor(dots, me));

            // The Laser button takes the leader's dot away.
            Press("Laser");
            Assert.True(Run(() => dots.getInstanceFromUser(me) == null), "the dot goes");
            Assert.False(dots.IsEnabled);

            // In spectator mode each viewer who joins becomes the leader.
            lanroLia_XML.spectatorMode = true;
            var next = Network.AddRemotePlayer("127.0.0.1");
            string nextId = (string)Sent("setGUIfromServer", next).args[0];
            Assert.Equal(nextId, players.LeaderId);
            Assert.Empty(EngineHost.exceptions);
        }

        private static Color DotColor(lanroLia_NetToolReddot dots, string id)
        {
            return dots.getInstanceFromUser(id).GetComponentInChildren<lanroLia_ReddotBehavior>().GetComponent<Renderer>().material.color;
        }

        /// <summary>Starts the tour player on a made tour with that AutomaticStart and waits for the network object.</summary>
        private GameObject Host(string automaticStart)
        {
            Tour(automaticStart);
            host.Boot();
            return Hosted();
        }

        private GameObject Hosted()
        {
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "MainMenu" && Network.isServer && lanroLia_NetworkManager.isLife
                && UnityEngine.Object.FindObjectOfType<lanroLia_NetworkManager>() != null), "the conference is hosted");
            return UnityEngine.Object.FindObjectOfType<lanroLia_NetworkManager>().gameObject;
        }

        /// <summary>A player folder: settings (online: the start checks the connection with the tour server stand-in; the conference start given) and a tour of two loose images.</summary>
        private static void Tour(string automaticStart)
        {
            TourMaker.LooseImages(TourMaker.Make(TestEngine.Root, media: null, withLocations: false, online: true,
                settings: TourMaker.Settings("OnDemand", "allOver", automaticStart, lanMode: false)));
        }

        /// <summary>
        /// Presses a button of the multi-user menu: the menu opens as the crosshair reaches the menu
        /// button, then look and click; the viewer looks ahead again.
        /// </summary>
        private void Press(string button)
        {
            LookAtMenuButton();
            Send("look app_folder/MUMenu/MUMenuButton/" + button, "wait 2", "key Mouse0", "wait 2");
            GameObject.Find("Player/CameraMono").transform.localRotation = Quaternion.identity;
        }

        /// <summary>The viewer looks down, which shows the menu button (the gesture), and looks at it.</summary>
        private void LookAtMenuButton()
        {
            GameObject.Find("Player/CameraMono").transform.localRotation = Quaternion.Euler(25.5f, 0f, 0f);
            Assert.True(Run(() => GameObject.Find("app_folder/btnLocationMenu").GetComponent<Collider>().enabled), "looking down shows the menu button");
            Send("look app_folder/btnLocationMenu", "wait 2");
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        private void Send(params string[] commands)
        {
            TestEngine.Send(host, commands);
        }

        /// <summary>The last RPC of that name sent to that peer (null: to every other peer).</summary>
        private static SentRPC Sent(string method, NetworkPlayer? target)
        {
            var rpc = Network.sentRPCs.LastOrDefault(r => r.method == method && r.target == target);
            Assert.True(rpc != null, method + " was sent");
            return rpc;
        }

        /// <summary>Sets cpymngr's state bits, as the licence server's answers would.</summary>
        private static void State(cpymngr mngr, params MTS[] bits)
        {
            byte state = 0;
            foreach (MTS bit in bits) cpymngr.Set(ref state, (int)bit, true);
            typeof(cpymngr).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mngr, state);
        }

        private void Logged(string message, string stack, LogType type)
        {
            lock (log) log.Add(message);
        }

        private bool Logs(string text)
        {
            lock (log) return log.Any(l => l.Contains(text));
        }

        /// <summary>Runs frames until the condition holds (at most a few seconds of real time).</summary>
        private bool Run(Func<bool> condition, double seconds = 20)
        {
            return TestEngine.Run(host, condition, seconds);
        }
    }
}
