/*
 * Event payload: native pointer to the media the player now uses.
 */
using System;

namespace UMP.Wrapper
{
    internal struct media_player_media_changed
    {
        public IntPtr new_media;
    }
}
