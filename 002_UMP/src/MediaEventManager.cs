using System;
using System.Runtime.InteropServices;
using UMP.Events;
using UMP.Helpers;
using UMP.Wrapper;
using UnityEngine;

namespace UMP
{
    /// <summary>
    /// Attaches to a libVLC player's event manager and raises its events to the listeners on the
    /// main thread: libVLC calls in on its own threads, and the call is queued on the invoker.
    /// </summary>
    public class MediaEventManager
    {
        /// <summary>
        /// The libVLC events that reach the listeners.
        /// </summary>
        private static readonly lib_event[] _attachedEvents =
        {
            lib_event.lib_MediaPlayerOpening, lib_event.lib_MediaPlayerBuffering, lib_event.lib_MediaPlayerPlaying,
            lib_event.lib_MediaPlayerPaused, lib_event.lib_MediaPlayerStopped, lib_event.lib_MediaPlayerEndReached,
            lib_event.lib_MediaPlayerEncounteredError, lib_event.lib_MediaPlayerTimeChanged,
            lib_event.lib_MediaPlayerPositionChanged, lib_event.lib_MediaPlayerSnapshotTaken
        };

        private readonly MediaPlayer _player;
        private readonly IntPtr _eventManagerPtr;
        private readonly UnityInvoker _invoker;

        /// <summary>
        /// Kept in a field for as long as it is attached, so the collector can't free the delegate
        /// behind the pointer that libVLC holds.
        /// </summary>
        private readonly EventCallback _callback;
        private readonly IntPtr _callbackPtr;
        private bool _attached;

        public event Action PlayerOpeningListener;
        public event Action PlayerBufferingListener;
        public event Action<Texture2D> PlayerTextureCreatedListener;
        public event Action PlayerPlayingListener;
        public event Action PlayerPausedListener;
        public event Action PlayerStoppedListener;
        public event Action PlayerEndReachedListener;
        public event Action PlayerEncounteredErrorListener;
        public event Action<long> PlayerTimeChangedListener;
        public event Action<float> PlayerPositionChangedListener;
        public event Action<string> PlayerSnapshotTakenListener;

        public MediaEventManager(MediaPlayer player, IntPtr eventManagerPtr, UnityInvoker invoker)
        {
            _player = player;
            _eventManagerPtr = eventManagerPtr;
            _invoker = invoker;
            _callback = OnLibVLCEvent;
            _callbackPtr = Marshal.GetFunctionPointerForDelegate(_callback);

            foreach (var libEvent in _attachedEvents)
            {
                LibVLC.Instance.Libvlc_event_attach(_eventManagerPtr, libEvent, _callbackPtr, IntPtr.Zero);
            }
            _attached = true;
        }

        /// <summary>
        /// On a libVLC thread: reads what the event carries and queues it for the main thread. No
        /// libVLC call may be made from here.
        /// </summary>
        private void OnLibVLCEvent(IntPtr libEvent, IntPtr userData)
        {
            var e = (lib_event_struct)Marshal.PtrToStructure(libEvent, typeof(lib_event_struct));
            MobileMediaPlayerEvents mediaEvent;
            object arg = null;

            switch (e.type)
            {
                case lib_event.lib_MediaPlayerOpening: mediaEvent = MobileMediaPlayerEvents.Opening; break;
                case lib_event.lib_MediaPlayerBuffering: mediaEvent = MobileMediaPlayerEvents.Buffering; break;
                case lib_event.lib_MediaPlayerPlaying: mediaEvent = MobileMediaPlayerEvents.Playing; break;
                case lib_event.lib_MediaPlayerPaused: mediaEvent = MobileMediaPlayerEvents.Paused; break;
                case lib_event.lib_MediaPlayerStopped: mediaEvent = MobileMediaPlayerEvents.Stopped; break;
                case lib_event.lib_MediaPlayerEndReached: mediaEvent = MobileMediaPlayerEvents.EndReached; break;
                case lib_event.lib_MediaPlayerEncounteredError: mediaEvent = MobileMediaPlayerEvents.EncounteredError; break;
                case lib_event.lib_MediaPlayerTimeChanged:
                    mediaEvent = MobileMediaPlayerEvents.TimeChanged;
                    arg = e.MediaDescriptor.media_player_time_changed.new_time;
                    break;
                case lib_event.lib_MediaPlayerPositionChanged:
                    mediaEvent = MobileMediaPlayerEvents.PositionChanged;
                    arg = e.MediaDescriptor.media_player_position_changed.new_position;
                    break;
                case lib_event.lib_MediaPlayerSnapshotTaken:
                    mediaEvent = MobileMediaPlayerEvents.SnapshotTaken;
                    // The name lives only as long as the event, so it is copied here.
                    arg = Marshal.PtrToStringAnsi(e.MediaDescriptor.media_player_snapshot_taken.psz_filename);
                    break;
                default:
                    return;
            }

            _invoker.Invoke(() => SetCurrentMediaEvent(mediaEvent, arg));
        }

        /// <summary>
        /// Main thread: raises the listeners of one event; arg is the texture, time, position or
        /// snapshot file name that the event carries.
        /// </summary>
        internal void SetCurrentMediaEvent(MobileMediaPlayerEvents mediaEvent, object arg)
        {
            switch (mediaEvent)
            {
                case MobileMediaPlayerEvents.Opening: Raise(PlayerOpeningListener); break;
                case MobileMediaPlayerEvents.Buffering: Raise(PlayerBufferingListener); break;
                case MobileMediaPlayerEvents.TextureCreated:
                    if (PlayerTextureCreatedListener != null) PlayerTextureCreatedListener((Texture2D)arg);
                    break;
                case MobileMediaPlayerEvents.Playing: Raise(PlayerPlayingListener); break;
                case MobileMediaPlayerEvents.Paused: Raise(PlayerPausedListener); break;
                case MobileMediaPlayerEvents.Stopped: Raise(PlayerStoppedListener); break;
                case MobileMediaPlayerEvents.EndReached: Raise(PlayerEndReachedListener); break;
                case MobileMediaPlayerEvents.EncounteredError: Raise(PlayerEncounteredErrorListener); break;
                case MobileMediaPlayerEvents.TimeChanged:
                    if (PlayerTimeChangedListener != null) PlayerTimeChangedListener((long)arg);
                    break;
                case MobileMediaPlayerEvents.PositionChanged:
                    if (PlayerPositionChangedListener != null) PlayerPositionChangedListener((float)arg);
                    break;
                case MobileMediaPlayerEvents.SnapshotTaken:
                    if (PlayerSnapshotTakenListener != null) PlayerSnapshotTakenListener((string)arg);
                    break;
            }
        }

        private static void Raise(Action listeners)
        {
            if (listeners != null)
                listeners();
        }

        /// <summary>
        /// Detaches from libVLC and drops every listener; events already queued then reach nobody.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (_attached && _eventManagerPtr != IntPtr.Zero)
            {
                foreach (var libEvent in _attachedEvents)
                {
                    LibVLC.Instance.Libvlc_event_detach(_eventManagerPtr, libEvent, _callbackPtr, IntPtr.Zero);
                }
            }
            _attached = false;

            PlayerOpeningListener = null;
            PlayerBufferingListener = null;
            PlayerTextureCreatedListener = null;
            PlayerPlayingListener = null;
            PlayerPausedListener = null;
            PlayerStoppedListener = null;
            PlayerEndReachedListener = null;
            PlayerEncounteredErrorListener = null;
            PlayerTimeChangedListener = null;
            PlayerPositionChangedListener = null;
            PlayerSnapshotTakenListener = null;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void EventCallback(IntPtr libEvent, IntPtr userData);
    }
}
