/*
 * Callback invoked when the player starts opening its media.
 */
namespace UMP.Interfaces
{
    public interface IPlayerOpeningListener
    {
        void OnPlayerOpening();
    }
}
