/*
 * Lists the player events a mobile playback backend can report, from opening through stream
 * changes.
 */
namespace UMP.Events
{
    internal enum MobileMediaPlayerEvents
    {
        Opening,
        Buffering,
        TextureCreated,
        Playing,
        Paused,
        Stopped,
        EndReached,
        EncounteredError,
        TimeChanged,
        PositionChanged,
        SnapshotTaken,
        Vout,
        ESAdded,
        ESDeleted,
    }
}
