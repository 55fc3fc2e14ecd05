using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// The tour server stand-in (stubs/TourServer/tourserver.py) on a free port of 127.0.0.1, once for the
    /// whole run: the program reads its server addresses once per process. It serves a folder of the run
    /// and sends data.zip at 256 KB/s, so that a download of a few hundred KB can be aborted.
    /// </summary>
    public static class TourServerStandIn
    {
        public static readonly string Folder;
        public static readonly string Address;
        private static readonly List<string> requests = new List<string>();

        static TourServerStandIn()
        {
            TestEngine.Init();
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "stubs/TourServer/tourserver.py"))) repo = Path.GetDirectoryName(repo);
            Folder = Path.Combine(TestEngine.Root, "server");
            Directory.CreateDirectory(Folder);
            var server = Process.Start(new ProcessStartInfo("python3",
                "\"" + Path.Combine(repo, "stubs/TourServer/tourserver.py") + "\" --root \"" + Folder + "\" --port 0 --rate 262144 --until-stdin-ends")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("tour server on ")) { }
            Address = line.Split(' ')[3];
            new Thread(() =>
            {
                string request;
                while ((request = server.StandardOutput.ReadLine()) != null)
                    lock (requests) requests.Add(request);
            }) { IsBackground = true }.Start();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (Exception) { } };
            Environment.SetEnvironmentVariable("TOUR_SERVER_HTTP", Address);
            Environment.SetEnvironmentVariable("TOUR_SERVER_API", Address + "/api/");
            Environment.SetEnvironmentVariable("DATA_DOWNLOAD_HOST", Address.Substring("http://".Length));
            Environment.SetEnvironmentVariable("REPORT_SERVER_HTTP", Address);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs/Explorer") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>Starts the server and points the program at it (runs once, before any test: see ModuleStart).</summary>
        public static void Start() { }

        /// <summary>The requests that have arrived ("GET /path").</summary>
        public static string[] Requests
        {
            get { lock (requests) return requests.ToArray(); }
        }

        /// <summary>Empties the served folder.</summary>
        public static void Clear()
        {
            foreach (string dir in Directory.GetDirectories(Folder)) Directory.Delete(dir, true);
            foreach (string file in Directory.GetFiles(Folder)) File.Delete(file);
        }

        /// <summary>Writes a file of the served folder.</summary>
        public static string Put(string path, string text)
        {
            string file = Path.Combine(Folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>A customer's settings.xml, as the launcher reads it.</summary>
        public static void Customer(string customer)
        {
            Put("Customers/" + customer + "/settings.xml", Player.Scenes.DefaultSettings);
        }

        /// <summary>
        /// Debian's FTP server (python3-pyftpdlib) on a free port of 127.0.0.1, for one test: the customer's
        /// account with write access, whose home is the customer's folder of the served folder (so what
        /// arrives is served as a cloud tour). The program's FTP connections go to it (TOUR_SERVER_FTP)
        /// until it is disposed.
        /// </summary>
        public static IDisposable Ftp(string customer, string password)
        {
            string home = Path.Combine(Folder, "Customers", customer);
            Directory.CreateDirectory(home);
            var ftp = Process.Start(new ProcessStartInfo(File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3",
                "-m pyftpdlib -i 127.0.0.1 -p 0 -w -u \"" + customer + "\" -P \"" + password + "\" -d \"" + home + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            });
            string line, port = null;
            while (port == null && (line = ftp.StandardError.ReadLine()) != null)
                if (line.Contains(">>> starting FTP server on 127.0.0.1:"))
                    port = line.Split(new[] { "127.0.0.1:" }, StringSplitOptions.None)[1].Split(',')[0];
            if (port == null) throw new InvalidOperationException("pyftpdlib did not start (apt-get install python3-pyftpdlib)");
            new Thread(() => { while (ftp.StandardError.ReadLine() != null) { } }) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("TOUR_SERVER_FTP", "127.0.0.1:" + port);
            return new Stopper(() =>
            {
                Environment.SetEnvironmentVariable("TOUR_SERVER_FTP", null);
                try { ftp.Kill(); ftp.WaitForExit(); } catch (Exception) { }
            });
        }

        private sealed class Stopper : IDisposable
        {
            private Action stop;
            public Stopper(Action stop) { this.stop = stop; }
            public void Dispose() { stop?.Invoke(); stop = null; }
        }

        /// <summary>A cloud tour: data.zip (a location image of the given size and a text), media.xml and, if given, metadata.json.</summary>
        public static void Tour(string customer, string name, string metadata = null, int bytes = 64)
        {
            string folder = Path.Combine(Folder, "Customers", customer, name);
            Directory.CreateDirectory(folder);
            string source = Path.Combine(TestEngine.Root, "tour-source", name);
            Directory.CreateDirectory(Path.Combine(source, "1_0"));
            var pixels = new byte[bytes];
            new Random(name.Length).NextBytes(pixels);
            File.WriteAllBytes(Path.Combine(source, "1_0/1.jpg"), pixels);
            File.WriteAllText(Path.Combine(source, "readme.txt"), "tour " + name);
            ZipUtil.Zip(Path.Combine(folder, "data.zip"), source, Path.Combine(source, "1_0/1.jpg"), Path.Combine(source, "readme.txt"));
            File.WriteAllText(Path.Combine(folder, "media.xml"), "<config><tourSettings><vrsVersion>1.6.0-1780</vrsVersion></tourSettings></config>");
            if (metadata != null) File.WriteAllText(Path.Combine(folder, "metadata.json"), metadata);
        }
    }

    internal static class ModuleStart
    {
        /// <summary>Before any test touches the program: it reads its server addresses once per process.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void StartTheTourServer() { TourServerStandIn.Start(); }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's module initializer mark (.NET 5 has it; net48 doesn't).</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
