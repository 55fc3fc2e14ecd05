/*
 * Callback invoked when the player reports that it is buffering.
 */
namespace UMP.Interfaces
{
    public interface IPlayerBufferingListener
    {
        void OnPlayerBuffering();
    }
}
