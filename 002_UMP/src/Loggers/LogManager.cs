using System;
using System.Runtime.InteropServices;
using System.Text;
using UMP.Events;
using UMP.Helpers;
using UMP.Wrapper;

namespace UMP.Loggers
{
    /// <summary>
    /// Receives libVLC's log for one instance and hands each message, as a LogMessage, to the
    /// listeners on the main thread. Keeps the last error for GetLastError.
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// Shared by all players, as GetLastError is static; written from libVLC's threads.
        /// </summary>
        private static string _lastError = string.Empty;
        private static readonly object _lastErrorLock = new object();

        private readonly UnityInvoker _invoker;

        /// <summary>
        /// Held in a field until the player unsets the log, for the same reason as the event callback.
        /// </summary>
        private readonly LogCallback _callback;

        /// <summary>
        /// Called on the main thread with every log message of the instance.
        /// </summary>
        public event Action<LogMessage> LogMessageListener;

        public LogManager(int nativeIndex, IntPtr libvlcInstance, UnityInvoker invoker)
        {
            _invoker = invoker;
            _callback = OnLog;
            LibVLC.Instance.Libvlc_log_set(libvlcInstance, Marshal.GetFunctionPointerForDelegate(_callback), new IntPtr(nativeIndex));
        }

        /// <summary>
        /// The text of the last error-level message, or empty if there was none.
        /// </summary>
        public static string GetLastError()
        {
            lock (_lastErrorLock)
            {
                return _lastError;
            }
        }

        /// <summary>
        /// Drops every listener; the log itself stays set until the player unsets it.
        /// </summary>
        public void RemoveAllEvents()
        {
            LogMessageListener = null;
        }

        /// <summary>
        /// On a libVLC thread. The message comes as a printf format and its argument list, which
        /// vsnprintf formats; the list can be read only once, so the buffer has a fixed size and
        /// longer messages are cut.
        /// </summary>
        private void OnLog(IntPtr data, int level, IntPtr context, IntPtr format, IntPtr args)
        {
            var buffer = new StringBuilder(1024);
            vsnprintf(buffer, (UIntPtr)buffer.Capacity, format, args);
            string text = buffer.ToString();

            LogDetail detail;
            switch ((lib_log_level)level)
            {
                case lib_log_level.LIB_ERROR:
                    detail = LogDetail.Error;
                    lock (_lastErrorLock)
                    {
                        _lastError = text;
                    }
                    break;
                case lib_log_level.LIB_WARNING:
                    detail = LogDetail.Warning;
                    break;
                default:
                    detail = LogDetail.Debug;
                    break;
            }

            if (LogMessageListener != null)
            {
                var message = new LogMessage(detail, text);
                _invoker.Invoke(() =>
                {
                    var listeners = LogMessageListener;
                    if (listeners != null)
                        listeners(message);
                });
            }
        }

        [DllImport("libc", CallingConvention = CallingConvention.Cdecl)]
        private static extern int vsnprintf(StringBuilder buffer, UIntPtr size, IntPtr format, IntPtr args);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void LogCallback(IntPtr data, int level, IntPtr context, IntPtr format, IntPtr args);
    }
}
