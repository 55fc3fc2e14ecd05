/*
 * Event payload carrying the media player's new media length as a long.
 */
namespace UMP.Wrapper
{
    internal struct media_player_length_changed
    {
        public long new_length;
    }
}
