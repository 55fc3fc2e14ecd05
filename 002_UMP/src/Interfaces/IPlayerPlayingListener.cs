/*
 * Callback invoked when the player reports that it is playing.
 */
namespace UMP.Interfaces
{
    public interface IPlayerPlayingListener
    {
        void OnPlayerPlaying();
    }
}
