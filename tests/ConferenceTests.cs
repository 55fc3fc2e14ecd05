using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Conference: several viewers in one tour, one program each. The test's engine hosts; the
    /// viewers are Player processes that the test starts and drives through their standard input, each
    /// in a network namespace of its own joined to this one by a veth pair (the conference's ports are
    /// fixed, and the LAN announcement goes to the viewer's address).
    /// </summary>
    [Collection("engine")]
    public class ConferenceTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly List<string> log = new List<string>();
        private readonly List<Process> processes = new List<Process>();
        // The settings that the made tour changes and a start without a settings file keeps.
        private readonly bool useHttpServices = lanroLia_XML.useHttpServices, lanMode = lanroLia_XML.lanMode;
        private readonly string tourFolder = lanroLia_XML.tourFolder;
        // This side of the veth pair (the host and the master server) and the viewer's side.
        private readonly string ns = "conf" + Process.GetCurrentProcess().Id, net, here, there;

        public ConferenceTests()
        {
            TestEngine.Init();
            TourServerStandIn.Start();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            lanroLia_NetworkManager.isLife = false;
            lanroLia_XML.spectatorMode = false;
            lanroLia_XML.LeadingMode = false;
            lanroLia_XML.autoJoin = false;
            lanroLia_XML.ipJoin = false;
            net = "10." + (100 + Process.GetCurrentProcess().Id % 150) + ".22.";
            here = net + "1";
            there = net + "2";
            Application.logMessageReceived += Logged;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Logged;
            EngineHost.Reset();
            Network.Reset();
            foreach (var p in processes) try { p.Kill(); } catch (InvalidOperationException) { }
            Shell("link del " + ns + "a");
            Shell("netns del " + ns);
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
        public void TwoProgramsConferenceOnTheLan()
        {
            Conference(true);
        }

        [Fact]
        public void TwoProgramsConferenceThroughTheMasterServer()
        {
            Conference(false);
        }

        /// <summary>
        /// The host (this engine, password "secret" when online) and viewers that find it in their server
        /// list, on the LAN (its announcement) or through the master server stand-in.
        /// </summary>
        private void Conference(bool lan)
        {
            Shell("netns add " + ns);
            Shell("link add " + ns + "a type veth peer name " + ns + "b netns " + ns);
            Shell("addr add " + here + "/24 dev " + ns + "a");
            Shell("link set " + ns + "a up");
            Shell("netns exec " + ns + " ip addr add " + there + "/24 dev " + ns + "b");
            Shell("netns exec " + ns + " ip link set " + ns + "b up");
            Shell("netns exec " + ns + " ip link set lo up");
            // Online, the viewers find the host through the master server only (its announcement goes nowhere).
            Environment.SetEnvironmentVariable("CONFERENCE_BROADCAST_IP", lan ? there : net + "3");
            Environment.SetEnvironmentVariable("MASTER_SERVER_HOST", here);
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "stubs/MasterServer/masterserver.py"))) repo = Path.GetDirectoryName(repo);
            Process master = null;
            if (!lan)
            {
                master = Start("python3", Path.Combine(repo, "stubs/MasterServer/masterserver.py") + " --host " + here);
                Assert.StartsWith("master server on", master.StandardOutput.ReadLine());
                // The viewers' online check: a tour server stand-in in their namespace.
                Start("ip", "netns exec " + ns + " python3 " + Path.Combine(repo, "stubs/TourServer/tourserver.py") + " --port 8480 --root " + TestEngine.Root);
            }

            TourMaker.LooseImages(TourMaker.Make(TestEngine.Root, media: null, withLocations: false, online: true,
                settings: Settings("start", lan, lan ? "" : "secret", "leader")));
            host.Boot();
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "MainMenu" && Network.isServer && lanroLia_NetworkManager.isLife
                && UnityEngine.Object.FindObjectOfType<lanroLia_NetworkManager>() != null), "the conference is hosted");
            var players = UnityEngine.Object.FindObjectOfType<lanroLia_NetworkPlayerManager>();
            Assert.True(Run(() => Logs(lan ? "[UDP] Announcing we are a server..." : "Master Server Event: RegistrationSucceeded")));
            if (!lan) Assert.Equal("registered conference at " + here + ":6666", master.StandardOutput.ReadLine());
            string join = "look app_folder/InfoPane/ServerListMenu/Buttons/ServerButton(Clone)\nwait 2\nkey Mouse0\nwait 5\nlook app_folder/InfoPane/JoinMenu/";

            if (!lan)
            {
                // A viewer with the wrong password: the host refuses it.
                var wrong = Viewer(repo, lan, "wrong", "guest");
                wrong.Send(join + "Join\nwait 2\nkey Mouse0");
                Assert.True(Run(() => wrong.Logs("Connection failed: InvalidPassword")), "the host refuses a wrong password");
                wrong.Send("quit");
            }

            // A viewer joins from its list: the host shows its name; Lead brings it to the leader's location.
            var guest = Viewer(repo, lan, "secret", "guest");
            guest.Send(join + "Join\nwait 2\nkey Mouse0\nlook none");
            Assert.True(Run(() => guest.Logs("Client is running!") && guest.Logs("Got my GUI: ")), "the viewer joins");
            Assert.True(Run(() => Logs("guest is attending") && players.PlayerCount() == 1), "the host shows the viewer's name");
            Send("key Alpha2", "wait 60");
            Assert.True(Run(() => lanroLia_SceneManager.currentId == "1_2"), "the leader goes to 1_2");
            Press("Lead");
            Assert.True(Run(() => guest.Logs("Got Teleport signal to 1_2", "Loading Panorama: 1_2")), "the follower loads 1_2");

            // The viewer leaves (Escape): the host sees it.
            guest.Send("key Escape");
            Assert.True(Run(() => Logs("guest has left") && Network.connections.Length == 0), "the host sees the viewer leave");

            // A spectator joins: it follows the leader's view; the host ends the conference and the spectator sees it.
            var spectator = Viewer(repo, lan, "secret", "watcher");
            spectator.Send(join + "JoinAsSpectator\nwait 2\nkey Mouse0\nlook none");
            Assert.True(Run(() => players.GetSpectators().Length == 1 && spectator.Logs("RPC handled: ShareMyState")
                && spectator.Logs("Syncinc camera: CameraMono")), "the spectator follows the leader's view");
            // The licence gate stays: a licence without the conference feature brands the location.
            var gate = UnityEngine.Object.FindObjectOfType<PanoramaLicenseGate>();
            Assert.True(gate.ValidatePanorama("1_2"), "the free version runs without branding");
            State(UnityEngine.Object.FindObjectOfType<cpymngr>(), MTS.HasValidLicense);
            Assert.False(gate.ValidatePanorama("1_2"));
            Assert.Contains("Conference Mode", gate.BrandingReason);
            Send("key C");
            Assert.True(Run(() => spectator.Logs("Network Disconnection: Disconnected")), "the spectator sees the host leave");
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>A viewer's program in the namespace on a tour of its own; back once its server list shows the host.</summary>
        private Viewer Viewer(string repo, bool lan, string password, string name)
        {
            string root = Path.Combine(TestEngine.Root, "viewer-" + name + "-" + processes.Count);
            TourMaker.LooseImages(TourMaker.Make(root, media: null, withLocations: false, online: !lan, settings: Settings("disabled", lan, password, name)));
            var viewer = new Viewer(Start("ip", "netns exec " + ns + " mono " + Path.Combine(repo, "Player/bin/Debug/net48/Player.exe") + " --root " + root,
                "CONFERENCE_BROADCAST_IP=" + here, "MASTER_SERVER_HOST=" + here, "TOUR_SERVER_HTTP=http://127.0.0.1:8480"));
            Assert.True(Run(() => viewer.Logs(lan ? "[UDP] Server was Found." : "Recieved Host List :1"), 60), "the viewer finds the host");
            viewer.Send("look app_folder/InfoPane/StartMenu/Conferences\nwait 2\nkey Mouse0\nwait 10");
            return viewer;
        }

        private static string Settings(string automaticStart, bool lan, string password, string name)
        {
            return TourMaker.Settings("OnDemand", "allOver", automaticStart, lan)
                .Replace("<DefaultUsername>viewer<", "<DefaultUsername>" + name + "<").Replace("<DefaultPassword><", "<DefaultPassword>" + password + "<");
        }

        private Process Start(string file, string arguments, params string[] environment)
        {
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (string pair in environment) info.EnvironmentVariables[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
            var p = Process.Start(info);
            processes.Add(p);
            return p;
        }

        private static void Shell(string arguments)
        {
            var p = Process.Start(new ProcessStartInfo("ip", arguments) { UseShellExecute = false, RedirectStandardError = true });
            p.WaitForExit();
        }

        /// <summary>
        /// Presses a button of the multi-user menu: the viewer looks down, which shows the menu button
        /// (the gesture), the menu opens as the crosshair reaches it, then look and click; the viewer
        /// looks ahead again.
        /// </summary>
        private void Press(string button)
        {
            GameObject.Find("Player/CameraMono").transform.localRotation = Quaternion.Euler(25.5f, 0f, 0f);
            Assert.True(Run(() => GameObject.Find("app_folder/btnLocationMenu").GetComponent<Collider>().enabled), "looking down shows the menu button");
            Send("look app_folder/btnLocationMenu", "wait 2");
            Send("look app_folder/MUMenu/MUMenuButton/" + button, "wait 2", "key Mouse0", "wait 2");
            GameObject.Find("Player/CameraMono").transform.localRotation = Quaternion.identity;
        }

        private void Send(params string[] commands)
        {
            TestEngine.Send(host, commands);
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

    /// <summary>Another program of the conference: its input commands and its log.</summary>
    public sealed class Viewer
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public Viewer(Process process)
        {
            this.process = process;
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
        }

        public void Send(string commands)
        {
            process.StandardInput.WriteLine(commands);
            process.StandardInput.Flush();
        }

        /// <summary>True once a line holds the text (and, with then, a later line holds that).</summary>
        public bool Logs(string text, string then = null)
        {
            lock (lines)
            {
                int i = lines.FindIndex(l => l.Contains(text));
                return i >= 0 && (then == null || lines.Skip(i + 1).Any(l => l.Contains(then)));
            }
        }
    }
}
