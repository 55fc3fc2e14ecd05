/*
 * Event payload carrying the media's new lib_state value.
 */
namespace UMP.Wrapper
{
    internal struct media_state_changed
    {
        public lib_state new_state;
    }
}
