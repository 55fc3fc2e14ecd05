// Stand-in for MediaInfoLib.MediaInfo (the MediaInfo library's .NET binding): P/Invoke into
// Debian's libmediainfo (package libmediainfo0v5, file libmediainfo.so.0) through its UTF-8 entry
// points (MediaInfoA_*).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MediaInfoLib
{
    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Other,
        Image,
        Menu
    }

    public enum InfoKind
    {
        Name,
        Text,
        Measure,
        Options,
        NameText,
        MeasureText,
        Info,
        HowTo
    }

    public class MediaInfo : IDisposable
    {
        private const string Library = "libmediainfo.so.0";

        [DllImport(Library)] private static extern IntPtr MediaInfoA_New();
        [DllImport(Library)] private static extern void MediaInfoA_Delete(IntPtr handle);
        [DllImport(Library)] private static extern IntPtr MediaInfoA_Open(IntPtr handle, IntPtr fileName);
        [DllImport(Library)] private static extern void MediaInfoA_Close(IntPtr handle);
        [DllImport(Library)] private static extern IntPtr MediaInfoA_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber, IntPtr parameter, IntPtr infoKind, IntPtr searchKind);
        [DllImport(Library)] private static extern IntPtr MediaInfoA_Option(IntPtr handle, IntPtr option, IntPtr value);

        private IntPtr handle;

        public MediaInfo()
        {
            handle = MediaInfoA_New();
            Option("CharSet", "UTF-8");
        }

        /// <summary>1 when the file was opened and read, 0 when not.</summary>
        public int Open(string fileName)
        {
            IntPtr name = ToUtf8(fileName);
            try
            {
                return (int)MediaInfoA_Open(handle, name);
            }
            finally
            {
                Marshal.FreeHGlobal(name);
            }
        }

        public void Close()
        {
            MediaInfoA_Close(handle);
        }

        public string Get(StreamKind streamKind, int streamNumber, string parameter)
        {
            return Get(streamKind, streamNumber, parameter, InfoKind.Text, InfoKind.Name);
        }

        public string Get(StreamKind streamKind, int streamNumber, string parameter, InfoKind kindOfInfo)
        {
            return Get(streamKind, streamNumber, parameter, kindOfInfo, InfoKind.Name);
        }

        public string Get(StreamKind streamKind, int streamNumber, string parameter, InfoKind kindOfInfo, InfoKind kindOfSearch)
        {
            IntPtr p = ToUtf8(parameter);
            try
            {
                return FromUtf8(MediaInfoA_Get(handle, (IntPtr)streamKind, (IntPtr)streamNumber, p, (IntPtr)kindOfInfo, (IntPtr)kindOfSearch));
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        public string Option(string option, string value)
        {
            IntPtr o = ToUtf8(option);
            IntPtr v = ToUtf8(value);
            try
            {
                return FromUtf8(MediaInfoA_Option(handle, o, v));
            }
            finally
            {
                Marshal.FreeHGlobal(o);
                Marshal.FreeHGlobal(v);
            }
        }

        public void Dispose()
        {
            if (handle == IntPtr.Zero) return;
            MediaInfoA_Delete(handle);
            handle = IntPtr.Zero;
        }

        ~MediaInfo()
        {
            Dispose();
        }

        private static IntPtr ToUtf8(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s ?? "");
            IntPtr p = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            Marshal.WriteByte(p, bytes.Length, 0);
            return p;
        }

        private static string FromUtf8(IntPtr p)
        {
            if (p == IntPtr.Zero) return string.Empty;
            int length = 0;
            while (Marshal.ReadByte(p, length) != 0) length++;
            var bytes = new byte[length];
            Marshal.Copy(p, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
