namespace UMP.Interfaces
{
    /// <summary>
    /// The player state listeners together, for AddMediaListener.
    /// </summary>
    public interface IMediaListener : IPlayerOpeningListener, IPlayerBufferingListener, IPlayerPlayingListener,
        IPlayerPausedListener, IPlayerStoppedListener, IPlayerEndReachedListener, IPlayerEncounteredErrorListener
    {
    }
}
