/*
 * Event type codes for the native library, grouped in blocks. Media events start at 0, media
 * player at 0x100, media list at 0x200, list view at 0x300, list player at 0x400, discoverer at
 * 0x500 and VLM at 0x600. Inside a block each member is one more than the last, so
 * lib_MediaPlayerOpening is 0x102 and lib_MediaListWillDeleteItem is 0x203. These values are
 * compared with codes from native events, so add new members only at a block's end.
 */
namespace UMP.Wrapper
{
    internal enum lib_event
    {
        lib_MediaMetaChanged,
        lib_MediaSubItemAdded,
        lib_MediaDurationChanged,
        lib_MediaParsedChanged,
        lib_MediaFreed,
        lib_MediaStateChanged,
        // MediaPlayer
        lib_MediaPlayerMediaChanged = 0x100,
        lib_MediaPlayerNothingSpecial,
        lib_MediaPlayerOpening,
        lib_MediaPlayerBuffering,
        lib_MediaPlayerPlaying,
        lib_MediaPlayerPaused,
        lib_MediaPlayerStopped,
        lib_MediaPlayerForward,
        lib_MediaPlayerBackward,
        lib_MediaPlayerEndReached,
        lib_MediaPlayerEncounteredError,
        lib_MediaPlayerTimeChanged,
        lib_MediaPlayerPositionChanged,
        lib_MediaPlayerSeekableChanged,
        lib_MediaPlayerPausableChanged,
        lib_MediaPlayerTitleChanged,
        lib_MediaPlayerSnapshotTaken,
        lib_MediaPlayerLengthChanged,

        // List - MediaList
        lib_MediaListItemAdded = 0x200,
        lib_MediaListWillAddItem,
        lib_MediaListItemDeleted,
        lib_MediaListWillDeleteItem,

        lib_MediaListViewItemAdded = 0x300,
        lib_MediaListViewWillAddItem,
        lib_MediaListViewItemDeleted,
        lib_MediaListViewWillDeleteItem,

        // MediaListPlayer
        lib_MediaListPlayerPlayed = 0x400,
        lib_MediaListPlayerNextItemSet,
        lib_MediaListPlayerStopped,

        // MediaDiscoverer
        lib_MediaDiscovererStarted = 0x500,
        lib_MediaDiscovererEnded,

        // VLM
        lib_VlmMediaAdded = 0x600,
        lib_VlmMediaRemoved,
        lib_VlmMediaChanged,
        lib_VlmMediaInstanceStarted,
        lib_VlmMediaInstanceStopped,
        lib_VlmMediaInstanceStatusInit,
        lib_VlmMediaInstanceStatusOpening,
        lib_VlmMediaInstanceStatusPlaying,
        lib_VlmMediaInstanceStatusPause,
        lib_VlmMediaInstanceStatusEnd,
        lib_VlmMediaInstanceStatusError
    }
}
