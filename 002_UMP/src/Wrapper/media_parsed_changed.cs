/*
 * Event payload carrying a media's new parse status as an integer.
 */
namespace UMP.Wrapper
{
    internal struct media_parsed_changed
    {
        public int new_status;
    }
}
