/*
 * Event payload holding a media's new duration as a long.
 */
namespace UMP.Wrapper
{
    internal struct media_duration_changed
    {
        public long new_duration;
    }
}
