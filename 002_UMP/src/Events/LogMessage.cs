using UMP.Loggers;

namespace UMP.Events
{
    /// <summary>
    /// A class representing information contained in a log message from libVLC.
    /// </summary>
    public class LogMessage
    {
        /// <summary>
        /// Immutable once built; Level and Message come straight from the libVLC log callback.
        /// </summary>
        public LogMessage(LogDetail level, string msg)
        {
            Message = msg;
            Level = level;
        }

        /// <summary>
        /// Gets the message contained in this event.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the Level contained in this event.
        /// </summary>
        public LogDetail Level { get; private set; }
    }
}
