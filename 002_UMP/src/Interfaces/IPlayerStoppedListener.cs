/*
 * Callback invoked when the player reports that playback has stopped.
 */
namespace UMP.Interfaces
{
    public interface IPlayerStoppedListener
    {
        void OnPlayerStopped();
    }
}
