namespace UMP.Interfaces
{
    /// <summary>
    /// Callback receiving the player's new playback time as a long.
    /// </summary>
    public interface IPlayerTimeChangedListener
    {
        void OnPlayerTimeChanged(long time);
    }
}
