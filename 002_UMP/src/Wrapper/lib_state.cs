/*
 * Playback states numbered from 0 (NothingSpecial) to 7 (Error), carried by media_state_changed.
 */
namespace UMP.Wrapper
{
    internal enum lib_state
    {
        lib_NothingSpecial,
        lib_Opening,
        lib_Buffering,
        lib_Playing,
        lib_Paused,
        lib_Stopped,
        lib_Ended,
        lib_Error
    }
}
