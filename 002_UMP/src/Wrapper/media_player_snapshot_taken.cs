/*
 * Event payload: native pointer to the snapshot's file name string.
 */
using System;

namespace UMP.Wrapper
{
    /// <summary>
    /// event.u.media_player_snapshot_taken.psz_filename
    /// </summary>
    internal struct media_player_snapshot_taken
    {
        public IntPtr psz_filename;
    }
}
