using System;

namespace UMP.Events
{
    /// <summary>
    /// An event containing name of snapshot
    /// </summary>
    public class MediaPlayerSnapshotTaken : EventArgs
    {
        /// <summary>
        /// Constructor for the MediaPlayerSnapshotTaken class
        /// </summary>
        /// <param name="filename"></param>
        public MediaPlayerSnapshotTaken(string filename)
        {
            // Name of the file libVLC wrote, including its extension, fixed at construction.
            FileName = filename;
        }

        /// <summary>
        /// The taken snapshot file name (with extension)
        /// </summary>
        public string FileName { get; private set; }
    }
}
