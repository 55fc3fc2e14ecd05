/*
 * Event payload carrying the player's new playback time as a long.
 */
namespace UMP.Wrapper
{
    internal struct media_player_time_changed
    {
        public long new_time;
    }
}
