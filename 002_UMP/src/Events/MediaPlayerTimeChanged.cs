using System;

namespace UMP.Events
{
    /// <summary>
    /// An event containing time information from a media
    /// </summary>
    public class MediaPlayerTimeChanged : EventArgs
    {
        /// <summary>
        /// Constructor for the MediaPlayerTimeChanged class
        /// </summary>
        /// <param name="newTime">The new time</param>
        public MediaPlayerTimeChanged(long newTime)
        {
            // Time in milliseconds as reported by libVLC; it has no setter after construction.
            NewTime = newTime;
        }

        /// <summary>
        /// The time from a media.
        /// </summary>
        public long NewTime { get; private set; }
    }
}
