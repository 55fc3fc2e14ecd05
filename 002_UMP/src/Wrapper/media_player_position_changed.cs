/*
 * Event payload carrying the new playback position as a float.
 */
namespace UMP.Wrapper

{
    internal struct media_player_position_changed
    {
        public float new_position;
    }
}
