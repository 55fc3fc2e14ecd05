// Stand-in for System.Net.FtpClient (the FtpClient members that the scripts call), handing on to
// FluentFTP. The connection opens on the first command; a stream from OpenWrite reads the server's
// transfer reply when it is closed. A Host of the form "name:port" names the port too.
using System.IO;

namespace System.Net.FtpClient
{
    public class FtpClient : IDisposable
    {
        private FluentFTP.FtpClient client;

        public string Host { get; set; }
        public int Port { get; set; } = 21;
        public NetworkCredential Credentials { get; set; }
        public bool IsConnected { get { return client != null && client.IsConnected; } }

        private FluentFTP.FtpClient Connected()
        {
            if (client != null && client.IsConnected) return client;
            if (client != null) client.Dispose();
            string host = Host;
            int port = Port;
            int colon = host == null ? -1 : host.LastIndexOf(':');
            int parsed;
            if (colon > 0 && host.IndexOf(':') == colon && int.TryParse(host.Substring(colon + 1), out parsed))
            {
                port = parsed;
                host = host.Substring(0, colon);
            }
            client = new FluentFTP.FtpClient(host, Credentials ?? new NetworkCredential("anonymous", "anonymous"), port);
            client.Connect();
            return client;
        }

        public void Connect() { Connected(); }

        public void Disconnect()
        {
            if (client != null && client.IsConnected) client.Disconnect();
        }

        public Stream OpenWrite(string path)
        {
            var c = Connected();
            return new ReplyStream(c, c.OpenWrite(path));
        }

        public Stream OpenRead(string path)
        {
            var c = Connected();
            return new ReplyStream(c, c.OpenRead(path));
        }

        /// <summary>The size in bytes; -1 when the server can't tell (no such file).</summary>
        public long GetFileSize(string path) { return Connected().GetFileSize(path); }

        public void CreateDirectory(string path) { CreateDirectory(path, false); }
        public void CreateDirectory(string path, bool force) { Connected().CreateDirectory(path, force); }
        public bool FileExists(string path) { return Connected().FileExists(path); }
        public bool DirectoryExists(string path) { return Connected().DirectoryExists(path); }
        public void DeleteFile(string path) { Connected().DeleteFile(path); }
        public void DeleteDirectory(string path) { Connected().DeleteDirectory(path); }
        public void Rename(string path, string dest) { Connected().Rename(path, dest); }

        public void Dispose()
        {
            if (client == null) return;
            try
            {
                if (client.IsConnected) client.Disconnect();
            }
            catch (Exception)
            {
            }
            client.Dispose();
            client = null;
        }

        /// <summary>The data stream; closing it reads the transfer's reply from the control connection.</summary>
        private sealed class ReplyStream : Stream
        {
            private readonly FluentFTP.FtpClient owner;
            private Stream inner;

            public ReplyStream(FluentFTP.FtpClient owner, Stream inner)
            {
                this.owner = owner;
                this.inner = inner;
            }

            public override bool CanRead { get { return inner.CanRead; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return inner.CanWrite; } }
            public override long Length { get { return inner.Length; } }
            public override long Position { get { return inner.Position; } set { throw new NotSupportedException(); } }
            public override void Flush() { inner.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
            public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }

            protected override void Dispose(bool disposing)
            {
                if (disposing && inner != null)
                {
                    inner.Dispose();
                    inner = null;
                    var reply = owner.GetReply();
                    if (!reply.Success) throw new IOException("FTP transfer failed: " + reply.Code + " " + reply.Message);
                }
                base.Dispose(disposing);
            }
        }
    }
}
