/*
 * Event payload naming which lib_meta field of a media changed.
 */
namespace UMP.Wrapper
{
    internal struct media_meta_changed
    {
        public lib_meta meta_type;
    }
}
