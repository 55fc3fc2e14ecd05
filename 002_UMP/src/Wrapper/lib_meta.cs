/*
 * Metadata field selectors, numbered from 0 (Title) to 16 (TrackID); media_meta_changed reports
 * one of them, so their order must not change.
 */
namespace UMP.Wrapper
{
    internal enum lib_meta
    {
        lib_meta_Title,
        lib_meta_Artist,
        lib_meta_Genre,
        lib_meta_Copyright,
        lib_meta_Album,
        lib_meta_TrackNumber,
        lib_meta_Description,
        lib_meta_Rating,
        lib_meta_Date,
        lib_meta_Setting,
        lib_meta_URL,
        lib_meta_Language,
        lib_meta_NowPlaying,
        lib_meta_Publisher,
        lib_meta_EncodedBy,
        lib_meta_ArtworkURL,
        lib_meta_TrackID
    }
}
