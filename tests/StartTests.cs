using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Boot and proxy: scene 0 through the start's loop, against the tour server stand-in.</summary>
    [Collection("engine")]
    public class StartTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly string data = Path.Combine(TestEngine.Root, "VR-Suite");
        private readonly List<string> log = new List<string>();
        private readonly Application.LogCallback onLog;
        private static readonly FieldInfo serverField = typeof(lanroLia_ShareTour).GetField("TOUR_SERVER_HTTP");

        public StartTests()
        {
            TestEngine.Init();
            TourServerStandIn.Start();
            EngineHost.Reset();
            TourServerStandIn.Clear();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            if (Directory.Exists(data)) Directory.Delete(data, true);
            lanroLia_XML.lanMode = false;
            lanroLia_XML.useHTTPProxy = false;
            Input.allowInput = true;
            lanroLia_XML.debugOutput = true;
            onLog = (message, stack, type) => { lock (log) log.Add(message); };
            Application.logMessageReceived += onLog;
        }

        public void Dispose()
        {
            lanroLia_XML.CUSTOMFLAG = false;
            lanroLia_XML.CUSTOMTOURFOLDER = string.Empty;
            Application.logMessageReceived -= onLog;
            serverField.SetValue(null, TourServerStandIn.Address);
            BestHTTP.HTTPManager.Proxy = null;
            EngineHost.Reset();
            lanroLia_XML.debugOutput = false;
        }

        [Fact]
        public void OnlineTheCheckPassesAndTheLauncherLoads()
        {
            host.Boot();
            Assert.True(Run(() => Scene == "AdvDataDownloaderGearVR"), "the launcher loads");
            Assert.False(lanroLia_XML.lanMode);
            Assert.Contains("GET /onlinecheck/onlinecheck.php", TourServerStandIn.Requests);
        }

        [Fact]
        public void AFailedCheckIsRetriedOnceThenTheConnectionIssueShows()
        {
            serverField.SetValue(null, "http://127.0.0.1:" + ClosedPort());
            host.Boot();
            Assert.True(Run(() => GameObject.Find("Canvas/ConnectionIssue") != null), "the connection-issue panel shows");
            Assert.Equal(2, Logged("Internet ConnectionCheck: Start Checking"));
            Assert.NotEmpty(GameObject.Find("Canvas/ConnectionIssue/IssueText").GetComponent<Text>().text);
            Assert.Null(GameObject.Find("Canvas/ConnectionCheckPanel"));
            for (int i = 0; i < 60; i++) host.Frame();
            Assert.Equal("StartUp", Scene);
        }

        [Fact]
        public void OfflineBootThroughTheIgnoreFileOrADoubleEscape()
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "connectionCheck.ignore"), "");
            host.Boot();
            Assert.True(Run(() => Scene == "AdvDataDownloaderGearVR"), "boots offline");
            Assert.True(lanroLia_XML.lanMode);
            Assert.Equal(0, Logged("Internet ConnectionCheck: Start Checking"));

            // A server that never answers keeps the check waiting; two presses of Escape boot offline.
            File.Delete(Path.Combine(data, "connectionCheck.ignore"));
            lanroLia_XML.lanMode = false;
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                serverField.SetValue(null, "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
                host.Boot();
                Send("wait 30", "key Escape", "wait 30", "key Escape");
                Assert.True(Run(() => Scene == "AdvDataDownloaderGearVR"), "double Escape boots offline");
                Assert.True(lanroLia_XML.lanMode);
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void AnAutomaticStartTourStartsThatTourInsteadOfTheLauncherAndAMissingOneIsAskedAbout()
        {
            Directory.CreateDirectory(Path.Combine(data, "data_demo", "Input"));
            File.WriteAllText(Path.Combine(data, "settings.xml"),
                "<Settings><Parameters><OculusMode>0</OculusMode><automaticStartTour>demo</automaticStartTour></Parameters></Settings>");
            // Without media.xml and with an empty Input/ the start says so (and opens the folder) instead.
            host.Boot();
            Assert.True(Run(() => GameObject.Find("Canvas/FadeMessage") != null), "the message shows");
            Assert.Equal("Input folder is empty. Please provide tour media.", GameObject.Find("Canvas/FadeMessage").GetComponent<Text>().text);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal("StartUp", Scene);

            File.WriteAllText(Path.Combine(data, "data_demo", "media.xml"), "<config><tourSettings /></config>");
            host.Boot();
            Assert.True(Run(() => Scene == "MainMenu"), "the tour starts");
            Assert.Equal("data_demo", lanroLia_XML.CUSTOMTOURFOLDER);

            // A tour that doesn't exist: the launcher loads and asks about it.
            File.WriteAllText(Path.Combine(data, "settings.xml"),
                "<Settings><Parameters><OculusMode>0</OculusMode><automaticStartTour>gone</automaticStartTour></Parameters></Settings>");
            host.Boot();
            Assert.True(Run(() => GameObject.Find("Launcher/Request/Headline") != null), "the launcher asks");
            Assert.Equal("Autostart a Presentation", GameObject.Find("Launcher/Request/Headline").GetComponent<Text>().text);
            Assert.Contains("\"gone\"", GameObject.Find("Launcher/Request/Question").GetComponent<Text>().text);
            Send("click Launcher/Request/Center");
            Assert.Null(GameObject.Find("Launcher/Request"));
        }

        [Fact]
        public void TheConnectionCheckGoesThroughTheProxy()
        {
            EncryptedPlayerPrefs.SetInt("enc_proxyEnabled", 1);
            var seen = new List<string>();
            var proxy = Proxy(seen);
            try
            {
                host.Boot();
                Assert.True(Run(() => GameObject.Find("Canvas/ProxySettings") != null), "the proxy panel shows");
                Send("wait 2", "text Canvas/ProxySettings/Server 127.0.0.1", "text Canvas/ProxySettings/Port " + ((IPEndPoint)proxy.LocalEndpoint).Port,
                    "text Canvas/ProxySettings/Username user", "text Canvas/ProxySettings/Password pass", "click Canvas/ProxySettings/ConnectViaProxy");
                Assert.True(Run(() => Scene == "AdvDataDownloaderGearVR"), "the launcher loads");
                lock (seen) Assert.Contains("GET " + TourServerStandIn.Address + "/onlinecheck/onlinecheck.php HTTP/1.1", seen);
                // The launcher's licence request, a POST, passes the proxy's question for credentials too.
                Assert.True(Run(() => { lock (seen) return seen.Contains("POST " + TourServerStandIn.Address + "/vrsuite/getPlayerInformations.php HTTP/1.1"); }), string.Join("|", seen));
                Assert.Equal("127.0.0.1", EncryptedPlayerPrefs.GetString("enc_proxyServer", ""));
            }
            finally
            {
                proxy.Stop();
            }
        }

        [Fact]
        public void ProxyXmlShowsTheProxyPanelAndProceedingWithoutTheProxyClearsTheFlag()
        {
            // Without the stored flag, proxy.xml's enabled decides; a value that is no bool turns the proxy off.
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "proxy.xml"), "<Parameters><ProxyServer enabled=\"yes\" /></Parameters>");
            host.Boot();
            Assert.True(Run(() => Scene == "AdvDataDownloaderGearVR"), "the launcher loads without the panel");
            File.WriteAllText(Path.Combine(data, "proxy.xml"), "<Parameters><ProxyServer enabled=\"true\" /></Parameters>");
            host.Boot();
            Assert.True(Run(() => GameObject.Find("Canvas/ProxySettings") != null), "the proxy panel shows");

            Send("click Canvas/ProxySettings/ProceedWithStartup");
            Assert.True(Run(() => Scene == "AdvDataDownloaderGearVR"), "the launcher loads");
            Assert.Equal(0, EncryptedPlayerPrefs.GetInt("enc_proxyEnabled", 1));
        }

        private static string Scene { get { return SceneManager.GetActiveScene().name; } }

        private int Logged(string start)
        {
            lock (log) return log.Count(l => l.StartsWith(start));
        }

        private void Send(params string[] commands)
        {
            TestEngine.Send(host, commands);
        }

        private bool Run(Func<bool> condition, double seconds = 20)
        {
            return TestEngine.Run(host, condition, seconds);
        }

        private static int ClosedPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// A plain HTTP proxy on 127.0.0.1 that asks for Basic credentials (user, pass): records each request line that
        /// brings them and fetches it directly, with its form body.
        /// </summary>
        private static TcpListener Proxy(List<string> seen)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    using (client)
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        string first = reader.ReadLine(), line, auth = null;
                        int length = 0;
                        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                        {
                            if (line.StartsWith("Proxy-Authorization: ")) auth = line.Substring(21);
                            if (line.StartsWith("Content-Length: ")) length = int.Parse(line.Substring(16));
                        }
                        var form = new char[length];
                        for (int n = 0; n < length; ) n += reader.Read(form, n, length - n);
                        if (auth != "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:pass")))
                        {
                            byte[] ask = Encoding.ASCII.GetBytes("HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            stream.Write(ask, 0, ask.Length);
                            continue;
                        }
                        lock (seen) seen.Add(first);
                        var request = (HttpWebRequest)WebRequest.Create(first.Split(' ')[1]);
                        request.Proxy = null;
                        request.Method = first.Split(' ')[0];
                        if (length > 0)
                        {
                            request.ContentType = "application/x-www-form-urlencoded";
                            using (var w = new StreamWriter(request.GetRequestStream())) w.Write(form);
                        }
                        HttpWebResponse response;
                        try { response = (HttpWebResponse)request.GetResponse(); }
                        catch (WebException e) { response = (HttpWebResponse)e.Response; }
                        string status = (int)response.StatusCode + " " + response.StatusDescription;
                        byte[] body;
                        using (response)
                        using (var ms = new MemoryStream())
                        {
                            response.GetResponseStream().CopyTo(ms);
                            body = ms.ToArray();
                        }
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }
    }
}
