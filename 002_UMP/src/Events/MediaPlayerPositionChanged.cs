using System;

namespace UMP.Events
{
    /// <summary>
    /// An event containing position information from a media
    /// </summary>
    public class MediaPlayerPositionChanged : EventArgs
    {
        /// <summary>
        /// Constructor for the MediaPlayerPositionChanged class
        /// </summary>
        /// <param name="newPosition">The new position</param>
        public MediaPlayerPositionChanged(float newPosition)
        {
            // Fraction of media length, from 0.0 at start to 1.0 at end.
            NewPosition = newPosition;
        }

        /// <summary>
        /// The position from a media
        /// </summary>
        public float NewPosition { get; private set; }
    }
}
