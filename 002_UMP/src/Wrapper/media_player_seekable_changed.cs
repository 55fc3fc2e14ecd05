/*
 * Event payload carrying the player's new seekable value as an integer.
 */
namespace UMP.Wrapper
{
    internal struct media_player_seekable_changed
    {
        public int new_seekable;
    }
}
