/*
 * Event payload carrying the player's new pausable value as an integer.
 */
namespace UMP.Wrapper
{
    internal struct media_player_pausable_changed
    {
        public int new_pausable;
    }
}
