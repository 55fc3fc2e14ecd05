/*
 * Callback receiving the player's new playback position as a float.
 */
namespace UMP.Interfaces
{
    public interface IPlayerPositionChangedListener
    {
        void OnPlayerPositionChanged(float position);
    }
}
