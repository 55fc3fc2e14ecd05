/*
 * Callback invoked when playback reaches the end of the media.
 */
namespace UMP.Interfaces
{
    public interface IPlayerEndReachedListener
    {
        void OnPlayerEndReached();
    }
}
