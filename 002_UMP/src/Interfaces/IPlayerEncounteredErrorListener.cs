/*
 * Callback invoked when the player reports a playback error.
 */
namespace UMP.Interfaces
{
    public interface IPlayerEncounteredErrorListener
    {
        void OnPlayerEncounteredError();
    }
}
