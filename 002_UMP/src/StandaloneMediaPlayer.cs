/*
 * Plays media through libVLC inside Unity, passing decoded video to a native rendering plugin that
 * fills a Texture2D shown on the output GameObjects. Init builds the libVLC instance and player,
 * the event and log managers and the video callbacks, then starts a watcher thread and an invoker
 * coroutine. libVLC calls VideoFormat, VideoLock and VideoDisplay from its own threads to size and
 * fill one unmanaged pixel buffer and mark a frame ready. The CallPluginAtEndOfFrames coroutine,
 * started by Play, turns that flag into a texture and a render event. Callers set a source with
 * SetDataSource before Play; Pause and Stop halt the coroutine, and Release frees every native
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using UMP.Events;
using UMP.Interfaces;
using UMP.Loggers;
using UMP.Wrapper;
using UMP.Helpers;
using UMP.DefinedArguments;
using UnityEngine;

namespace UMP
{
    /// <summary>
    /// libVLC-backed player for Unity's standalone targets; every public member reads or drives the
    /// native player held in _mediaPlayerObj, and most fall back to a default value once Release
    /// has cleared that pointer.
    /// </summary>
    public class StandaloneMediaPlayer : MediaPlayer
    {

        #region PlayerPlatformVars
        /// <summary>
        /// Slot index returned by InitNativeEx; it is passed as the opaque value of the video
        /// callbacks and used to address this player's texture and render event in the native
        /// plugin.
        /// </summary>
        private int _nativeIndex;

        /// <summary>
        /// Shared wrapper over the native libVLC entry points, taken from LibVLC.Instance.
        /// </summary>
        private LibVLC _libVLC;

        // Callbacks
        VideoLockHandler _lockHandler;
        VideoUnlockHandler _unlockHandler;
        VideoDisplayHandler _displayHandler;

        /// <summary>
        /// These delegates, like the lock and display ones, are kept in fields so they stay
        /// reachable while libVLC holds their function pointers; a collected delegate would leave
        /// native code calling a dead pointer.
        /// </summary>
        VideoFormatHandler _formatHandler;
        VvideoCleanupHandler _cleanupHandler;


        /// <summary>
        /// Unmanaged function pointers made from the handler fields; each is valid only while its
        /// delegate is alive.
        /// </summary>
        private IntPtr _lockPtr;
        private IntPtr _unlockPtr;
        private IntPtr _displayPtr;
        private IntPtr _formatPtr;
        private IntPtr _cleanupPtr;



        /// <summary>
        /// Unmanaged pixel buffer of Lines * Stride bytes that libVLC decodes into and the native
        /// plugin reads from; it is allocated in Init (fixed size) or VideoFormat, and freed in
        /// VideoCleanup or Release.
        /// </summary>
        private IntPtr _videoData;


        //Pointers to LibVLC Objects
        private IntPtr _libvlcInstance;
        /// <summary>
        /// Native player handle; zero before Init finishes and after Release, and most members
        /// check it before calling into libVLC.
        /// </summary>
        private IntPtr _mediaPlayerObj;
        /// <summary>
        /// Event manager handle of the player, wrapped by _eventManager.
        /// </summary>
        private IntPtr _eventManagerPtr;


        //FPS calc vars
        private float _fps;
        /// <summary>
        /// Frames counted since _fpsLastFrameTime, a TickCount mark in milliseconds;
        /// UpdateFpsCounter turns the pair into _fps.
        /// </summary>
        private int _fpsFrameCounter;
        private long _fpsLastFrameTime;


        //internal variables
        private int _frameCounter;
        /// <summary>
        /// Set by VideoDisplay on a libVLC thread and cleared by the frame coroutine once it has
        /// issued the render event for that frame.
        /// </summary>
        private Boolean _isFrameReady;
        /// <summary>
        /// True once a texture matching the current buffer is created and registered with the
        /// plugin; VideoCleanup and Stop clear it so the next ready frame builds a new texture.
        /// </summary>
        private Boolean _videoTextureExist;
        /// <summary>
        /// Sent to the plugin before every render event, so a change applies from the next frame.
        /// </summary>
        private Boolean _flipVertically = true;
        /// <summary>
        /// Read by Stop to decide whether the texture is destroyed and removed from the output
        /// objects.
        /// </summary>
        private Boolean _autoClearVideoTexutre = true;

        // Class objects
        private VideoBuffer _videoBuffer;
        private LogManager _logManager;
        private MediaEventManager _eventManager;
        private DefinedArgs _libOptions;
        /// <summary>
        /// Host behaviour that runs the coroutines; its destruction is what the watcher thread
        /// waits for.
        /// </summary>
        private MonoBehaviour _monoObject;

        //Misc Events
        private UnityInvoker _syncInvoker;

        /// <summary>
        /// Stays Vector2.zero unless a fixed-size constructor set it; Init uses it to choose
        /// between a forced output format and the format callbacks.
        /// </summary>
        private Vector2 _fixedVideoSize;
        private Texture2D _videoTexture;
        /// <summary>
        /// Objects that receive _videoTexture through ApplyTextureToRenderingObjects.
        /// </summary>
        private GameObject[] _videoOutputObjects;

        //Coroutines iterators
        IEnumerator _updateNativePluginEnumerator;
        /// <summary>
        /// Enumerators are kept so the same coroutine instances can later be passed to
        /// StopCoroutine.
        /// </summary>
        IEnumerator _syncInvokerEnum;

        //Threads
        private Thread _mainThread;
        /// <summary>
        /// _mainThread is the thread that ran Init; _releaseThread polls for the host's
        /// destruction.
        /// </summary>
        private Thread _releaseThread;


        #endregion


        // instantiate native libvlc commands
        public StandaloneMediaPlayer(MonoBehaviour monoObject, GameObject[] videoOutputObjects)
        {
            _monoObject = monoObject;
            // With no arguments given, a DefinedArgs built from null supplies the arguments passed
            // to Libvlc_new.
            _libOptions = new DefinedArgs(null);
            _videoOutputObjects = videoOutputObjects;
            // _fixedVideoSize stays zero here, so Init lets libVLC report the frame size through
            // VideoFormat.
            Init();
        }

        // instantiate native libvlc commands
        public StandaloneMediaPlayer(MonoBehaviour monoObject, GameObject[] videoOutputObjects, DefinedArgs args)
        {
            _monoObject = monoObject;
            _libOptions = args;
            _videoOutputObjects = videoOutputObjects;

            Init();
        }

        // instantiate native libvlc commands
        public StandaloneMediaPlayer(MonoBehaviour monoObject, GameObject[] videoOutputObjects, String[] args)
        {
            _monoObject = monoObject;
            _libOptions = new DefinedArgs(args);
            _videoOutputObjects = videoOutputObjects;

            Init();
        }

        // instantiate native libvlc commands
        public StandaloneMediaPlayer(MonoBehaviour monoObject, Int32 fixedWidth, Int32 fixedHeight, GameObject[] videoOutputObjects)
        {
            _monoObject = monoObject;
            // A non-zero size makes Init allocate the buffer at once and force libVLC to output
            // frames of this size.
            _fixedVideoSize = new Vector2(fixedWidth, fixedHeight);
            _libOptions = new DefinedArgs(null);
            _videoOutputObjects = videoOutputObjects;
            Init();
        }

        // instantiate native libvlc commands
        public StandaloneMediaPlayer(MonoBehaviour monoObject, Int32 fixedWidth, Int32 fixedHeight, GameObject[] videoOutputObjects, DefinedArgs args)
        {

            _monoObject = monoObject;
            _fixedVideoSize = new Vector2(fixedWidth, fixedHeight);
            _libOptions = args;
            _videoOutputObjects = videoOutputObjects;

            Init();
        }

        // instantiate native libvlc commands
        public StandaloneMediaPlayer(MonoBehaviour monoObject, Int32 fixedWidth, Int32 fixedHeight, GameObject[] videoOutputObjects, String[] args)
        {
            _monoObject = monoObject;
            _fixedVideoSize = new Vector2(fixedWidth, fixedHeight);
            _libOptions = new DefinedArgs(args);
            _videoOutputObjects = videoOutputObjects;

            Init();
        }

        #region PlayerPlatformCode

        void Init()
        {
            // Must run first: the index it returns is needed by the log manager, the callbacks and
            // every plugin call.
            _nativeIndex = MediaPlayerHelper.Instance.InitNativeEx();

            _libVLC = LibVLC.Instance;

            //Check if instance already allocated or not
            if (_libvlcInstance == IntPtr.Zero)
            {
                // GetArgs supplies both the argument count and the array passed to Libvlc_new.
                _libvlcInstance = _libVLC.Libvlc_new(_libOptions.GetArgs().Length, _libOptions.GetArgs());
            }

            // A zero handle means libVLC could not be created; throwing here leaves the
            // constructor without a usable player.
            if (_libvlcInstance == IntPtr.Zero)
            {
                //Error on allocating of memory
                throw new Exception("Can't create vlc object instance");

            }

            //Set the media player object
            _mediaPlayerObj = _libVLC.Libvlc_media_player_new(_libvlcInstance);

            // Same check for the player object; the instance already created is not released on
            // this path.
            if (_mediaPlayerObj == IntPtr.Zero)
            {
                //Error on allocating of memory
                throw new Exception("Can't create media player object instance");

            }

            // Subscribe Handler of events

            _syncInvoker = new UnityInvoker();
            // The event and log managers receive _syncInvoker, whose queue is drained on the Unity
            // main thread by UpdateInvoker.
            _eventManagerPtr = _libVLC.Libvlc_media_player_event_manager(_mediaPlayerObj);
            _eventManager = new MediaEventManager(this, _eventManagerPtr, _syncInvoker);
            _logManager = new LogManager(_nativeIndex, _libvlcInstance, _syncInvoker);

            //Init callbacks

            _lockHandler = VideoLock;
            _unlockHandler = VideoUnlock;
            _displayHandler = VideoDisplay;

            _formatHandler = VideoFormat;
            _cleanupHandler = VideoCleanup;

            // Only the lock, display, format and cleanup delegates are turned into pointers; these
            // are the ones registered below.
            _lockPtr = Marshal.GetFunctionPointerForDelegate(_lockHandler);
            _displayPtr = Marshal.GetFunctionPointerForDelegate(_displayHandler);


            _formatPtr = Marshal.GetFunctionPointerForDelegate(_formatHandler);
            _cleanupPtr = Marshal.GetFunctionPointerForDelegate(_cleanupHandler);

            // Registers lock and display with no unlock callback; the native index is given as the
            // opaque value libVLC passes back to each callback.
            _libVLC.Libvlc_video_set_callbacks(_mediaPlayerObj, _lockPtr, IntPtr.Zero, _displayPtr, new IntPtr(_nativeIndex));

            // Zero size means the source size is not known yet, so libVLC must ask for it through
            // VideoFormat.
            if (_fixedVideoSize == Vector2.zero)
            {
                // libVLC calls VideoFormat when it knows the source dimensions and VideoCleanup
                // when that format is released.
                _libVLC.Libvlc_video_set_format_callbacks(_mediaPlayerObj, _formatPtr, _cleanupPtr);
            }
            else
            {
                // RV32 output at the fixed size; VideoBuffer supplies the stride and line count
                // used for the allocation.
                _videoBuffer = new VideoBuffer((int)_fixedVideoSize.x, (int)_fixedVideoSize.y, VideoBuffer.Format.RV32);
                _videoData = Marshal.AllocHGlobal(_videoBuffer.Lines * _videoBuffer.Stride);
                // Forces libVLC to scale output to this size and pitch; no format callbacks are
                // registered in this mode, so the buffer is freed only by Release.
                _libVLC.Libvlc_video_set_format(_mediaPlayerObj, _videoBuffer.StringPixelFormat, (UInt32)_videoBuffer.Width, (UInt32)_videoBuffer.Height, (UInt32)_videoBuffer.Stride);
            }

            // Release compares the calling thread with this one to decide whether it may stop
            // coroutines and call Stop.
            _mainThread = Thread.CurrentThread;

            // Background thread that waits for the host behaviour to be destroyed and then calls
            // Release.
            _releaseThread = new Thread(OnRelease);

            _releaseThread.Start();

            _syncInvokerEnum = UpdateInvoker();
            // Runs for the whole life of the player, so events queued from libVLC threads reach
            // listeners on the main thread.
            _monoObject.StartCoroutine(_syncInvokerEnum);


        }

        //Checks if mono was destroyed
        void OnRelease()
        {
            // Polls once a second; Unity's overloaded == reports a destroyed object as null, which
            // ends the loop.
            bool isDestroy = false;
            while (!isDestroy)
            {
                isDestroy = _monoObject == null;
                Thread.Sleep(1000);
            }

            // Runs on the watcher thread, so the main-thread-only part of Release is skipped.
            Release();
        }

        IntPtr VideoLock(IntPtr opaque, ref IntPtr pixels)
        {
            // Hands libVLC the single shared buffer for every frame; the returned zero becomes the
            // picture value later passed to VideoDisplay.
            pixels = _videoData;
            return IntPtr.Zero;
        }

        void VideoUnlock(IntPtr opaque, IntPtr picture, ref IntPtr pixels)
        {

        }


        /// <summary>
        /// Called by libVLC after a frame has been written into _videoData; it only updates
        /// counters and raises the flag that the frame coroutine polls.
        /// </summary>
        void VideoDisplay(IntPtr opaque, IntPtr picture)
        {
            UpdateFpsCounter();
            _frameCounter++;

            _isFrameReady = true;

        }

        /// <summary>
        /// libVLC passes the source chroma and size and reads back the values written here. An
        /// unsigned zero width or height falls back to 1024 x 512. The buffer is rebuilt as RV32 at
        /// that size, its chroma, size, stride and line count are written back, and a buffer of
        /// Lines * Stride bytes is allocated for VideoLock to hand out. Returning 1 reports one
        /// picture buffer to libVLC.
        /// </summary>
        UInt32 VideoFormat(ref IntPtr opaque, ref UInt32 chroma, ref UInt32 width, ref UInt32 height, ref UInt32 pitches, ref UInt32 lines)
        {
            if (width <= 0 || height <= 0)
            {
                width = 1024;
                height = 512;
            }

            _videoBuffer = new VideoBuffer((Int32)width, (Int32)height, VideoBuffer.Format.RV32);

            chroma = _videoBuffer.ChromaPixelFormat;
            width = (UInt32)_videoBuffer.Width;
            height = (UInt32)_videoBuffer.Height;
            pitches = (UInt32)_videoBuffer.Stride;
            lines = (UInt32)_videoBuffer.Lines;


            _videoData = Marshal.AllocHGlobal(_videoBuffer.Lines * _videoBuffer.Stride);

            return 1;
        }

        /// <summary>
        /// Clearing both flags makes the frame coroutine skip rendering and rebuild the texture
        /// once a new format arrives; _videoData is zeroed so Release won't free it again.
        /// </summary>
        void VideoCleanup(IntPtr opaque)
        {
            _isFrameReady = false;
            _videoTextureExist = false;
            if (_videoData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_videoData);
                _videoData = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Measures frames per second over windows of at least one second. Example: with the mark
        /// at 10000 ms and 30 frames counted, a call at 11000 ms gives delta 1000 and _fps = 1000 *
        /// 30 / 1000 = 30; 36 frames over 1200 ms also give 30. The frame that closes a window is
        /// counted in the next one. A clock reading at or below the mark gives delta 0, so no
        /// update happens.
        /// </summary>
        void UpdateFpsCounter()
        {
            long now = Environment.TickCount;
            long delta = now > _fpsLastFrameTime ? now - _fpsLastFrameTime : 0;

            if (delta >= 1000.0)
            {
                _fps = ((1000.0f * _fpsFrameCounter) / delta);
                _fpsFrameCounter = 0;
                _fpsLastFrameTime = Environment.TickCount;
            }
            _fpsFrameCounter++;
        }


        /// <summary>
        /// Runs from Play until Pause, Stop or Release and acts only when VideoDisplay has flagged
        /// a new frame. The first ready frame after a format change destroys any old texture,
        /// creates one sized to _videoBuffer, assigns it to the outputs, registers it with the
        /// plugin together with the _videoData pointer and raises TextureCreated. Each ready frame
        /// then sends the flip state and issues the plugin's render event on the render thread with
        /// this player's native index.
        /// </summary>
        IEnumerator CallPluginAtEndOfFrames()
        {
            while (true)
            {
                // ThisVideo Texture will wait until the end of the frame then pass the data to shader internally.
                yield return new WaitForEndOfFrame();

                if (_isFrameReady)
                {
                    if (!_videoTextureExist)
                    {
                        if (_videoTexture != null)
                        {
                            UnityEngine.Object.Destroy(_videoTexture);
                            _videoTexture = null;
                        }

                        _videoTexture = MediaPlayerHelper.GenMediaPlayerTexture(_videoBuffer.Width, _videoBuffer.Height);

                        // Set Rendering Texture
                        MediaPlayerHelper.ApplyTextureToRenderingObjects(_videoTexture, _videoOutputObjects);

                        // Sets the texture object to the native library.
                        MediaPlayerHelper.Instance.AddTextureFromUnityEx(
                            _nativeIndex,
                            _videoTexture.GetNativeTexturePtr(),
                            _videoBuffer.Width,
                            _videoBuffer.Height,
                            _videoData);

                        _eventManager.SetCurrentMediaEvent(MobileMediaPlayerEvents.TextureCreated, _videoTexture);

                        _videoTextureExist = true;
                    }


                    if (_videoTextureExist)
                    {
                        MediaPlayerHelper.Instance.SetTextureVerticalFlipStateEx(_nativeIndex, IntPtr.Zero, _flipVertically);
                        GL.IssuePluginEvent(MediaPlayerHelper.Instance.GetRenderEventFuncEx(), _nativeIndex);

                        _isFrameReady = false;
                    }

                }

            }
        }


        /// <summary>
        /// Drains the invoker queue once per frame on the main thread, where Unity objects may be
        /// used by listeners.
        /// </summary>
        IEnumerator UpdateInvoker()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();

                // Switch to main thread
                _syncInvoker.ProcessQueue();
            }
        }


        /// <summary>
        /// Walks the native linked list of track descriptions for at most tracksCount nodes,
        /// following p_next. Once a null pointer is reached the remaining iterations add nothing,
        /// so a count of 3 over a two-node list yields 2 entries. A count of 0 or less yields an
        /// empty array.
        /// </summary>
        private TrackDescription[] GetTracks(Int32 tracksCount, IntPtr tracksList)
        {
            List<TrackDescription> tracksListBuf = new List<TrackDescription>();

            IntPtr currentList = tracksList;
            for (Int32 i = 0; i < tracksCount; i++)
            {
                if (currentList != IntPtr.Zero)
                {
                    var tracksStructure =
                        (libvlc_track_description_t)
                        Marshal.PtrToStructure(currentList, typeof(libvlc_track_description_t));

                    tracksListBuf.Add(new TrackDescription(tracksStructure.i_id, tracksStructure.psz_name));

                    currentList = tracksStructure.p_next;
                }
            }

            return tracksListBuf.ToArray();
        }

        #endregion //PlayerPlatformCode

        #region Player

#pragma warning disable 1591
        /// <summary>
        /// Setting new objects first applies a null texture to the old ones, then gives the current
        /// texture, if any, to the new ones.
        /// </summary>
        public override GameObject[] VideoOutputObjects
        {
            get
            {
                return _videoOutputObjects;
            }
            set
            {
                if (_videoOutputObjects != null)
                {
                    //Reset previous objects
                    MediaPlayerHelper.ApplyTextureToRenderingObjects(null, _videoOutputObjects);
                }

                _videoOutputObjects = value;

                if (_videoTexture != null)
                {
                    MediaPlayerHelper.ApplyTextureToRenderingObjects(_videoTexture, _videoOutputObjects);
                }
            }
        }

        public override MediaEventManager EventManager
        {
            // Null only if Init failed before creating it, in which case the constructor has
            // already thrown.
            get { return _eventManager; }
        }
#pragma warning restore 1591

        /// <summary>
        /// Return the log manager.
        /// </summary>
        public LogManager LogManager
        {
            get { return _logManager; }
        }

        /// <summary>
        /// Adds a media event listener
        /// </summary>
        /// <param name="listener">The listener</param>
        public override void AddMediaListener(IMediaListener listener)
        {
            // Each call adds one handler per event; adding the same listener twice makes it fire
            // twice, and RemoveMediaListener removes one set.
            if (_eventManager != null)
            {
                _eventManager.PlayerOpeningListener += listener.OnPlayerOpening;
                _eventManager.PlayerBufferingListener += listener.OnPlayerBuffering;
                _eventManager.PlayerPlayingListener += listener.OnPlayerPlaying;
                _eventManager.PlayerPausedListener += listener.OnPlayerPaused;
                _eventManager.PlayerStoppedListener += listener.OnPlayerStopped;
                _eventManager.PlayerEndReachedListener += listener.OnPlayerEndReached;
                _eventManager.PlayerEncounteredErrorListener += listener.OnPlayerEncounteredError;
            }
        }

        /// <summary>
        /// Removes a media event listener
        /// </summary>
        /// <param name="listener">The listener</param>
        public override void RemoveMediaListener(IMediaListener listener)
        {
            if (_eventManager != null)
            {
                _eventManager.PlayerOpeningListener -= listener.OnPlayerOpening;
                _eventManager.PlayerBufferingListener -= listener.OnPlayerBuffering;
                _eventManager.PlayerPlayingListener -= listener.OnPlayerPlaying;
                _eventManager.PlayerPausedListener -= listener.OnPlayerPaused;
                _eventManager.PlayerStoppedListener -= listener.OnPlayerStopped;
                _eventManager.PlayerEndReachedListener -= listener.OnPlayerEndReached;
                _eventManager.PlayerEncounteredErrorListener -= listener.OnPlayerEncounteredError;
            }
        }

        /// <summary>
        /// Sets the mrl media content
        /// </summary>
        /// <param name="path"> Mrl to the file </param>
        public override void SetDataSource(Uri path)
        {
            if (_mediaPlayerObj != IntPtr.Zero)
            {
                // Uses the full escaped URI; a null path throws before any native call. The player
                // keeps its own reference to the media, so the local one is released right away.
                IntPtr mediaObj = _libVLC.Libvlc_media_new_location(_libvlcInstance, path.AbsoluteUri);
                _libVLC.Libvlc_media_player_set_media(_mediaPlayerObj, mediaObj);
                _libVLC.Libvlc_media_release(mediaObj);
            }
        }

        /// <summary>
        /// Gets the width of the current video
        /// </summary>
        /// <returns></returns>
        public override Int32 GetVideoWidth()
        {
            // Both sizes start at 0, which is returned when there is no player; track 0 is the
            // first video track.
            UInt32 videoWidth = 0;
            UInt32 videoHeight = 0;

            if (_mediaPlayerObj != IntPtr.Zero)
            {
                _libVLC.Libvlc_video_get_size(_mediaPlayerObj, 0, out videoWidth, out videoHeight);
            }

            return (Int32)videoWidth;
        }

        /// <summary>
        /// Gets the height of the current video
        /// </summary>
        /// <returns></returns>
        public override Int32 GetVideoHeight()
        {
            UInt32 videoWidth = 0;
            UInt32 videoHeight = 0;

            if (_mediaPlayerObj != IntPtr.Zero)
            {
                _libVLC.Libvlc_video_get_size(_mediaPlayerObj, 0, out videoWidth, out videoHeight);
            }

            return (Int32)videoHeight;
        }

        /// <summary>
        /// Gets the width and height of the current video
        /// </summary>
        /// <returns></returns>
        public override Vector2 GetVideoSize()
        {
            UInt32 videoWidth = 0;
            UInt32 videoHeight = 0;

            if (_mediaPlayerObj != IntPtr.Zero)
            {
                _libVLC.Libvlc_video_get_size(_mediaPlayerObj, 0, out videoWidth, out videoHeight);
            }

            // Combines the two values read by one native call into a single Vector2.
            return new Vector2((int)videoWidth, (int)videoHeight);
        }


        /// <summary>
        /// Starts playing the current media. This method return true if initialized correctly.
        /// </summary>        
        public override Boolean Play()
        {
            // A native result of 0 or more counts as started, a negative one as failure.
            Boolean isRunning = false;

            if (_mediaPlayerObj != IntPtr.Zero)
            {
                isRunning = _libVLC.Libvlc_media_player_play(_mediaPlayerObj) >= 0;

                if (isRunning)
                {
                    // We need to callback at the end of the every frame 
                    // to update texture object with native instance
                    if (_updateNativePluginEnumerator != null)
                    {
                        // Stops any earlier instance so only one frame coroutine ever runs per
                        // player.
                        _monoObject.StopCoroutine(_updateNativePluginEnumerator);
                    }

                    _updateNativePluginEnumerator = CallPluginAtEndOfFrames();
                    _monoObject.StartCoroutine(_updateNativePluginEnumerator);
                }
            }

            return isRunning;
        }

        /// <summary>
        ///  Pauses the current media.
        /// </summary>
        public override void Pause()
        {
            // Frame uploads stop while paused; Play starts a fresh coroutine.
            if (_mediaPlayerObj != IntPtr.Zero)
            {
                if (_updateNativePluginEnumerator != null)
                {
                    _monoObject.StopCoroutine(_updateNativePluginEnumerator);
                    _updateNativePluginEnumerator = null;
                }

                _libVLC.Libvlc_media_player_pause(_mediaPlayerObj);
            }
        }

        /// <summary>
        /// Stops the current media
        /// </summary>
        public override void Stop()
        {
            // The coroutine is stopped before the native stop so no render event is issued for a
            // stopping player.
            if (_updateNativePluginEnumerator != null)
            {
                _monoObject.StopCoroutine(_updateNativePluginEnumerator);
                _updateNativePluginEnumerator = null;
            }

            if (_mediaPlayerObj != IntPtr.Zero)
            {
                _libVLC.Libvlc_media_player_stop(_mediaPlayerObj);
            }

            // Resetting counters makes IsReady false and Fps zero, and clearing the flags forces a
            // new texture on the next Play.
            _fps = 0;
            _fpsFrameCounter = 0;
            _fpsLastFrameTime = 0;
            _frameCounter = 0;
            _videoTextureExist = false;
            _isFrameReady = false;

            // When enabled, the texture is destroyed and the outputs are given null so they no
            // longer show the last frame.
            if (_autoClearVideoTexutre)
            {
                if (_videoTexture != null)
                {
                    UnityEngine.Object.Destroy(_videoTexture);
                    _videoTexture = null;
                }

                // Set Rendering Texture
                MediaPlayerHelper.ApplyTextureToRenderingObjects(_videoTexture, _videoOutputObjects);
            }
        }

        public override void Release()
        {
            // Coroutines and Stop are only used on the thread that created the player; from the
            // watcher thread these steps are skipped.
            if (Thread.CurrentThread == _mainThread)
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    //Stop playing in the case it isn't
                    Stop();
                }

                if (_updateNativePluginEnumerator != null)
                {
                    _monoObject.StopCoroutine(_updateNativePluginEnumerator);
                    _updateNativePluginEnumerator = null;
                }

                if(_syncInvokerEnum != null)
                {
                    _monoObject.StopCoroutine(_syncInvokerEnum);
                    _syncInvokerEnum = null;
                }

            }

            // Remove event callbacks (if it subscribed)
            _eventManager.RemoveAllEvents();

            // Log callbacks are removed before the instance they are attached to is released.
            if (_logManager != null)
            {
                // Remove logger events
                _logManager.RemoveAllEvents();

                if (_libvlcInstance != IntPtr.Zero)
                {
                    // unsubscribe libvlc of log message
                    _libVLC.Libvlc_log_unset(_libvlcInstance);
                }
            }

            // Release libvlc media player object
            if (_mediaPlayerObj != IntPtr.Zero)
            {
                // The player is released before the libVLC instance that created it.
                _libVLC.Libvlc_media_player_release(_mediaPlayerObj);
            }

            // Zeroing the handle turns later calls on this player into no-ops or defaults and
            // makes a later Release skip the native release.
            _mediaPlayerObj = IntPtr.Zero;

            // Frees the buffer when VideoCleanup has not already done so, covering the fixed-size
            // mode.
            if (_videoData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_videoData);
                _videoData = IntPtr.Zero;
            }

            // Release libvlc instance object
            if (_libvlcInstance != IntPtr.Zero)
            {
                _libVLC.Libvlc_release(_libvlcInstance);
            }

            // Cleared for the same reason as _mediaPlayerObj, so a second Release, for example
            // from the watcher thread, skips Libvlc_release.
            _libvlcInstance = IntPtr.Zero;

        }

        /// <summary>
        /// Gets the total length of current media
        /// </summary>
        /// <returns></returns>
        public override Int64 GetLength()
        {
            if (_mediaPlayerObj != IntPtr.Zero)
            {
                // Length in milliseconds as reported by libVLC; 0 is returned when there is no
                // player.
                return _libVLC.Libvlc_media_player_get_length(_mediaPlayerObj);
            }

            return 0;
        }

        /// <summary>
        /// Returns a formatted media player length
        /// </summary>
        /// <param name="detail">Enables a detailed format (milliseconds)</param>
        /// <returns>String formatted media player length</returns>
        public override String GetFormattedLength(Boolean detail)
        {
            // Example: 3,725,042 ms gives 01:02:05, or 01:02:05:042 with detail. Only the Hours
            // component is shown, so whole days of a longer media are dropped.
            TimeSpan formatedLength = TimeSpan.FromMilliseconds(0);
            if (_mediaPlayerObj != IntPtr.Zero)
            {
                formatedLength = TimeSpan.FromMilliseconds(_libVLC.Libvlc_media_player_get_length(_mediaPlayerObj));
            }
            return string.Format(detail ? "{0:D2}:{1:D2}:{2:D2}:{3:D3}" : "{0:D2}:{1:D2}:{2:D2}",
                        formatedLength.Hours, formatedLength.Minutes, formatedLength.Seconds, formatedLength.Milliseconds);
        }

        /// <summary>
        /// Sets the subtitle model file
        /// </summary>
        /// <param name="path">The mrl string from the file</param>
        /// <returns>Returns true if subtitle file was set up</returns>
        public override Boolean SetSubtitleFile(Uri path)
        {
            // Uses LocalPath, an unescaped local file path, unlike SetDataSource, which passes the full
            // URI.
            return _mediaPlayerObj != IntPtr.Zero && _libVLC.Libvlc_video_set_subtitle_file(_mediaPlayerObj, path.LocalPath) == 1;
        }

        /// <summary>
        /// Gets available media spu tracks list
        /// </summary>
        public override TrackDescription[] SpuTracks
        {
            // Null when there is no player; otherwise the list is read fresh from libVLC on every
            // access.
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    Int32 tracksCount = _libVLC.Libvlc_video_get_spu_count(_mediaPlayerObj);
                    IntPtr tracks = _libVLC.Libvlc_video_get_spu_description(_mediaPlayerObj);

                    return GetTracks(tracksCount, tracks);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the current media spu track
        /// </summary>
        public override TrackDescription SpuTrack
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // -1 means no subtitle track is active.
                    Int32 id = _libVLC.Libvlc_video_get_spu(_mediaPlayerObj);

                    if (id == -1)
                    {
                        //Method returned -1 (no active spu track)
                        return null;
                    }

                    // Reads the whole track list again; returns null if no entry has that id, and
                    // SingleOrDefault throws if more than one has it.
                    return SpuTracks.Where(t => t.Id == id).SingleOrDefault();
                }

                return null;
            }
            set
            {
                // A null value throws before the native call; a -1 result from libVLC becomes an
                // exception.
                if (_libVLC.Libvlc_video_set_spu(_mediaPlayerObj, value.Id) == -1)
                {
                    throw new Exception("Native library problem: can't set new spu track");
                }
            }
        }

        /// <summary>
        /// Gets available media audio tracks list
        /// </summary>
        public override TrackDescription[] AudioTracks
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // Same pattern as SpuTracks, using the audio track count and description list.
                    Int32 tracksCount = _libVLC.Libvlc_audio_get_track_count(_mediaPlayerObj);
                    IntPtr tracks = _libVLC.Libvlc_audio_get_track_description(_mediaPlayerObj);

                    return GetTracks(tracksCount, tracks);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the current media audio track
        /// </summary>
        public override TrackDescription AudioTrack
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // -1 means no audio track is selected.
                    Int32 id = _libVLC.Libvlc_audio_get_track(_mediaPlayerObj);

                    if (id == -1)
                    {
                        // -1 No audio track
                        return null;
                    }

                    // Same lookup as SpuTrack, over the audio track list.
                    return AudioTracks.Where(t => t.Id == id).SingleOrDefault();
                }

                return null;
            }
            set
            {
                // A null value throws before the native call; a -1 result from libVLC becomes an
                // exception.
                if (_libVLC.Libvlc_audio_set_track(_mediaPlayerObj, value.Id) == -1)
                {
                    throw new Exception("Native library problem: can't set new audio track");
                }
            }
        }

        /// <summary>
        /// Gets or sets the media player volume
        /// </summary>
        public override Int32 Volume
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // Returns 0 when there is no player, and setting has no effect then.
                    return _libVLC.Libvlc_audio_get_volume(_mediaPlayerObj);
                }

                return 0;
            }
            set
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    _libVLC.Libvlc_audio_set_volume(_mediaPlayerObj, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the time from the current media in milliseconds
        /// </summary>
        public override Int64 Time
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // Current playback time in milliseconds; without a player the getter returns 0
                    // and the setter does nothing.
                    return _libVLC.Libvlc_media_player_get_time(_mediaPlayerObj);
                }

                return 0;
            }
            set
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    _libVLC.Libvlc_media_player_set_time(_mediaPlayerObj, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the current media
        /// </summary>
        public override float Position
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // Position as a fraction of the media's length, 0.0 to 1.0; 0 is returned when
                    // there is no player.
                    return _libVLC.Libvlc_media_player_get_position(_mediaPlayerObj);
                }

                return 0;
            }
            set
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    _libVLC.Libvlc_media_player_set_position(_mediaPlayerObj, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value if media is muted
        /// </summary>
        public override Boolean Mute
        {
            get
            {
                // False when there is no player, without calling into libVLC.
                return _mediaPlayerObj != IntPtr.Zero && _libVLC.Libvlc_audio_get_mute(_mediaPlayerObj);
            }
            set
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    _libVLC.Libvlc_audio_set_mute(_mediaPlayerObj, value);
                }
            }
        }

        /// <summary>
        /// Retrieve if media is playing
        /// </summary>
        public override Boolean IsPlaying
        {
            get
            {
                // Only a native result of exactly 1 counts as playing.
                return _mediaPlayerObj != IntPtr.Zero && _libVLC.Libvlc_media_player_is_playing(_mediaPlayerObj) == 1;
            }
        }

        /// <summary>
        /// Ready is true if the first frame is displayed
        /// </summary>
        public override Boolean IsReady
        {
            get
            {
                // True once VideoDisplay has run at least twice since construction or the last
                // Stop.
                return _frameCounter > 1;
            }
        }

        /// <summary>
        /// Return true if the media player is able to play.
        /// </summary>
        public override Boolean AbleToPlay
        {
            get
            {
                // False when there is no player; otherwise libVLC decides.
                return _mediaPlayerObj != IntPtr.Zero && _libVLC.Libvlc_media_player_will_play(_mediaPlayerObj);
            }
        }

        /// <summary>
        /// Gets or sets the playback rate. If 1.0 it's a normal speed. Must be a positive. If negative the media player will rewind it
        /// </summary>
        /// <exception cref="Exception">Throws an exception</exception>
        public override Single PlaybackRate
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // Returns 0 when there is no player; the setter only throws when a player
                    // exists and libVLC returns -1.
                    return _libVLC.Libvlc_media_player_get_rate(_mediaPlayerObj);
                }

                return 0;
            }
            set
            {
                if (_mediaPlayerObj != IntPtr.Zero
                    && _libVLC.Libvlc_media_player_set_rate(_mediaPlayerObj, value) == -1)
                {
                    throw new Exception("Native library problem: can't change playback rate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag if video texture is automatic reset or not after video stopped
        /// </summary>
        public override Boolean AutoClearVideoTexture
        {
            get { return _autoClearVideoTexutre; }
            // Takes effect the next time Stop runs.
            set { _autoClearVideoTexutre = value; }
        }

        /// <summary>
        /// Gets a frame number from the current media
        /// </summary>
        public override Int32 FrameCounter
        {
            // Incremented by VideoDisplay on libVLC's thread and reset by Stop.
            get { return _frameCounter; }
        }

        /// <summary>
        /// Gets frame's per seconds of the current media
        /// </summary>
        public override Single Fps
        {
            // Updated only by UpdateFpsCounter, so it stays at its last value while paused and
            // reads 0 after Stop.
            get { return _fps; }
        }

        /// <summary>
        /// Gets ot sets the factor of video scale
        /// </summary>
        public Single VideoScale
        {
            get
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    // Returns 0 when there is no player, and setting has no effect then.
                    return _libVLC.Libvlc_video_get_scale(_mediaPlayerObj);
                }

                return 0;
            }
            set
            {
                if (_mediaPlayerObj != IntPtr.Zero)
                {
                    _libVLC.Libvlc_video_set_scale(_mediaPlayerObj, value);
                }
            }
        }

        /// <summary>
        /// Gets a version of the libVLC plugin
        /// </summary>
        public String Version
        {
            get
            {
                if (_libVLC != null)
                {
                    // Converts the native ANSI version string returned by libVLC into a managed
                    // string.
                    return Marshal.PtrToStringAnsi(_libVLC.Libvlc_get_version());
                }
                return "Incorrect version!";
            }
        }

        /// <summary>
        /// Read by the frame coroutine on every ready frame, so a change applies from the next
        /// rendered frame.
        /// </summary>
        public Boolean FlipVertically
        {
            get
            {
                return _flipVertically;
            }
            set
            {
                _flipVertically = value;
            }
        }


        /// <summary>
        /// Take current video snapshot. Only work when libvlc instance has a video out.
        /// </summary>
        /// <param name="path">Where it should be saved to</param>
        public void TakeSnapShot(string path)
        {
            if (_mediaPlayerObj != IntPtr.Zero)
            {
                // Snapshot of the first video output; width and height 0 keep the source size.
                // Nothing happens when there is no player.
                _libVLC.Libvlc_video_take_snapshot(_mediaPlayerObj, 0, path, 0, 0);
            }
        }

#pragma warning restore 1591

        /// <summary>
        /// Gets the last libVLClog message
        /// </summary>
        /// <returns>The string message</returns>
        public string GetLastError()
        {
            // Forwards to the log manager, which collects libVLC's log messages.
            return LogManager.GetLastError();
        }


        #endregion

        /// <summary>
        /// Cdecl delegates matching libVLC's C callback signatures; their instances are the ones
        /// stored in the handler fields.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr VideoLockHandler(IntPtr opaque, ref IntPtr pixels);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void VideoUnlockHandler(IntPtr opaque, IntPtr picture, ref IntPtr pixels);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void VideoDisplayHandler(IntPtr opaque, IntPtr picture);

        /// <summary>
        /// Format callback: all arguments are by reference so libVLC can read the chosen chroma,
        /// size, pitch and line count back.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate UInt32 VideoFormatHandler(ref IntPtr opaque, ref UInt32 chroma, ref UInt32 width, ref UInt32 height, ref UInt32 pitches, ref UInt32 lines);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VvideoCleanupHandler(IntPtr opaque);
    }

}
