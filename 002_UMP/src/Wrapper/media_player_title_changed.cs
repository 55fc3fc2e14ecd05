/*
 * Event payload carrying the new title number as an integer.
 */
namespace UMP.Wrapper
{
    internal struct media_player_title_changed
    {
        public int new_title;
    }
}
