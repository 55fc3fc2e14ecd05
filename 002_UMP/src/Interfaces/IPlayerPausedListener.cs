/*
 * Callback invoked when the player reports that it has paused.
 */
namespace UMP.Interfaces
{
    public interface IPlayerPausedListener
    {
        void OnPlayerPaused();
    }
}
