/*
 * Exposes the libvlc C API to managed code through one lazily created object that can reach each
 * native function in two ways. On first access to Instance, the constructor asks
 * LibraryLoaderHelper for a handle to the library named by LIB_NAME. When that handle is nonzero,
 * it resolves every export by name into a private delegate field. Each public Libvlc_* method then
 * checks _libHandler: a nonzero handle calls the resolved delegate, and a zero handle falls back
 * to the matching DllImport declaration, which the runtime binds through its own library search.
 * Callers own the instance, media and player handles they pass as IntPtr, and Release unloads the
 * loaded library handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using UMP.Helpers;

namespace UMP.Wrapper
{
	/// <summary>
	/// This attribute makes the runtime skip the code access security stack walk before each call
	/// into the DllImport methods declared in this class, which lowers the cost of every fallback
	/// call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal class LibVLC
	{
		#region PInvoke

		/// <summary>
		/// These fallback declarations are used only while _libHandler is zero. Each one binds on
		/// its first call to the export of the same name, so a missing library or export shows up
		/// then as DllNotFoundException or EntryPointNotFoundException, not at startup. Passing a
		/// null aspect string asks libvlc to return to the default aspect ratio, and a value such
		/// as "16:9" forces one.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_video_set_aspect_ratio (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string psz_aspect);

		/// <summary>
		/// Detaches whatever log callback was installed on the given instance, after which libvlc
		/// uses its default logging again.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_log_unset (IntPtr p_instance);

		/// <summary>
		/// callback is a raw native function address and data comes back to it unchanged on every
		/// log message. If the address came from a managed delegate, that delegate must stay
		/// referenced for as long as the instance can log, because only the address crosses into
		/// native code.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_log_set (IntPtr p_instance, IntPtr callback, IntPtr data);

		/// <summary>
		/// argv is marshalled as an array of null-terminated single-byte strings, and argc is
		/// passed through as given, not derived from the array. Both must agree, so three options
		/// need argc 3. libvlc returns a zero pointer when it cannot create an instance.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_new (int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] String[] argv);

		/// <summary>
		/// Drops one reference on a libvlc instance, and libvlc destroys the instance when its
		/// count reaches zero, so each Libvlc_new result needs exactly one release.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_release (IntPtr libvlc_instance_t);

		/// <summary>
		/// The result points to a static null-terminated string owned by libvlc, so it is returned
		/// raw and must not be freed by the caller.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_get_version ();

		/// <summary>
		/// Returns 0 when the callback was registered and nonzero otherwise. The lib_event value is
		/// marshalled by its underlying integer value.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_event_attach (IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data);

		/// <summary>
		/// Detaching matches on the same event type, callback address and user_data that were given
		/// to attach, so all three must be repeated exactly.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_event_detach (IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data);


		/// <summary>
		/// Takes a full media locator with a scheme, such as a file or network URL, and returns a
		/// new media handle, or zero on failure.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_media_new_location (IntPtr p_instance, [MarshalAs(UnmanagedType.LPStr)] String path);

		/// <summary>
		/// Takes a plain local file system path instead of a locator with a scheme, and also
		/// returns zero on failure.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_media_new_path (IntPtr p_instance, [MarshalAs(UnmanagedType.LPStr)] String path);

		/// <summary>
		/// This array form passes the whole options array to the single-option export. The public
		/// Libvlc_media_add_option goes through libvlc_media_add_option_single instead, one string
		/// per call.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_add_option (IntPtr p_md, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] String[] options);

		/// <summary>
		/// EntryPoint maps this private name onto the same native export as the array form above,
		/// so the fallback path can pass one option string per native call.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "libvlc_media_add_option")]
		private static extern void libvlc_media_add_option_single (IntPtr p_md, [MarshalAs(UnmanagedType.LPStr)] String option);

		/// <summary>
		/// Drops one reference on a media handle. A player that was given the media keeps its own
		/// reference, so releasing here after set_media does not pull the media out from under the
		/// player.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_release (IntPtr libvlc_media_inst);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_media_get_mrl (IntPtr p_md);

		/// <summary>
		/// Returns a pointer to the requested metadata string, or zero when that field has no
		/// value. The lib_meta value is passed as its underlying integer.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_media_get_meta (IntPtr p_md, lib_meta e_meta);

		/// <summary>
		/// The returned event manager belongs to the media and is valid only while the media handle
		/// lives, so it is never released on its own.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_media_event_manager (IntPtr p_md);

		/// <summary>
		/// Blocks the calling thread until libvlc has read the media's metadata and tracks.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_parse (IntPtr media);

		/// <summary>
		/// Returns at once. Completion is signalled through the media's event manager, which is why
		/// Libvlc_media_event_manager and Libvlc_event_attach sit alongside this call.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_parse_async (IntPtr media);

		/// <summary>
		/// The bool return reads libvlc's int result as nonzero meaning parsed, so it can be polled
		/// after an asynchronous parse.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern bool libvlc_media_is_parsed (IntPtr p_md);


		/// <summary>
		/// Creates a player bound to a libvlc instance, returning zero on failure. The result must
		/// later go to Libvlc_media_player_release.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_media_player_new (IntPtr p_libvlc_instance);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_player_release (IntPtr libvlc_mediaplayer);

		/// <summary>
		/// The player takes its own reference on the media, so the caller may release its media
		/// handle right after this call.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_player_set_media (IntPtr libvlc_media_player_t, IntPtr libvlc_media_t);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_media_player_event_manager (IntPtr libvlc_media_player_t);

		/// <summary>
		/// Returns 1 while playing and 0 otherwise, as a plain int, not a bool.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_media_player_is_playing (IntPtr p_mi);

		/// <summary>
		/// Returns 0 when playback was started and -1 on error.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_media_player_play (IntPtr libvlc_mediaplayer);

		/// <summary>
		/// A nonzero do_pause pauses and 0 resumes, unlike Libvlc_media_player_pause below, which
		/// toggles.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_player_set_pause (IntPtr mp, int do_pause);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_player_pause (IntPtr libvlc_mediaplayer);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_player_stop (IntPtr libvlc_mediaplayer);

		/// <summary>
		/// lock, unlock and display are native function addresses called from libvlc's video
		/// threads, and opaque is handed back to each of them as its first argument. Any managed
		/// delegates behind these addresses must outlive the player's use of them.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_video_set_callbacks (IntPtr mp, IntPtr @lock, IntPtr unlock, IntPtr display, IntPtr opaque);

		/// <summary>
		/// chroma is a four-character pixel format code and pitch is the byte length of one row.
		/// For example, 1280 pixels in the 4-byte-per-pixel RV32 format give a pitch of 5120.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_video_set_format (IntPtr mp, [MarshalAs(UnmanagedType.LPStr)] String chroma, uint width, uint height, uint pitch);

		/// <summary>
		/// This is the alternative to Libvlc_video_set_format: setup lets native code choose the
		/// format once the video size is known, and cleanup runs when that format is no longer
		/// needed.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_video_set_format_callbacks (IntPtr mp, IntPtr setup, IntPtr cleanup);

		/// <summary>
		/// Length and time are milliseconds in a 64-bit integer, and libvlc reports -1 when the
		/// player has no media.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern long libvlc_media_player_get_length (IntPtr libvlc_mediaplayer);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern long libvlc_media_player_get_time (IntPtr libvlc_mediaplayer);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_player_set_time (IntPtr libvlc_mediaplayer, long time);

		/// <summary>
		/// Position is a fraction of the whole length from 0.0 to 1.0. On a 200000 ms media, 0.25
		/// corresponds to 50000 ms.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern float libvlc_media_player_get_position (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_media_player_set_position (IntPtr p_mi, float f_pos);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern bool libvlc_media_player_will_play (IntPtr p_mi);

		/// <summary>
		/// The rate is a speed multiplier where 1.0 is normal speed. The setter returns -1 when the
		/// rate cannot be applied.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern float libvlc_media_player_get_rate (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_media_player_set_rate (IntPtr p_mi, float rate);

		/// <summary>
		/// The native state enumeration is returned directly as lib_state, so that type's values
		/// must keep the native numbering.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern lib_state libvlc_media_player_get_state (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern float libvlc_media_player_get_fps (IntPtr p_mi);

		/// <summary>
		/// num selects the video track, starting at 0 for the first. The result is 0 with px and py
		/// set to width and height, or -1 when that video has no size yet.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_video_get_size (IntPtr p_mi, uint num, out uint px, out uint py);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern float libvlc_video_get_scale (IntPtr p_mi);

		/// <summary>
		/// A factor of 0 lets the video fit its output, and other values scale the source size, for
		/// example 2.0 to double it.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_video_set_scale (IntPtr p_mi, float f_factor);

		/// <summary>
		/// Writes a snapshot file to filePath. A width and height of 0 keep the source size, and a
		/// 0 in only one of them keeps the aspect ratio.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_video_take_snapshot (IntPtr p_mi, uint stream, [MarshalAs(UnmanagedType.LPStr)] String filePath, uint i_width, uint i_height);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_video_get_spu_count (IntPtr p_mi);

		/// <summary>
		/// Returns the head of a linked list of subtitle track descriptions, which is freed with
		/// libvlc_track_description_release.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_video_get_spu_description (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_video_get_spu (IntPtr p_mi);

		/// <summary>
		/// i_spu is a track id taken from the description list, and -1 turns subtitles off. The
		/// result is 0 on success and -1 on error.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_video_set_spu (IntPtr p_mi, int i_spu);

		/// <summary>
		/// Loads an external subtitle file for the current media. The int result is nonzero when
		/// libvlc accepted the file.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_video_set_subtitle_file (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String path);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_audio_get_track_count (IntPtr p_mi);

		/// <summary>
		/// Like the subtitle list, this linked list of audio track descriptions is owned by the
		/// caller and is freed with libvlc_track_description_release.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_audio_get_track_description (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_track_description_release (IntPtr p_track_description);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_audio_get_track (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_audio_set_track (IntPtr p_mi, int i_track);

		/// <summary>
		/// The volume is a percentage where 0 is silent and 100 is nominal. The getter returns -1
		/// when there is no audio output, and the setter returns 0 or -1.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_audio_get_volume (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_audio_set_volume (IntPtr p_mi, int volume);

		/// <summary>
		/// The bool is marshalled as a 4-byte value, 1 for true and 0 for false.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_audio_set_mute (IntPtr p_mi, bool mute);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern bool libvlc_audio_get_mute (IntPtr p_mi);

		/// <summary>
		/// Returns a linked list of available audio output modules, which must go back through
		/// libvlc_audio_output_list_release.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_audio_output_list_get (IntPtr p_mi);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_audio_output_list_release (IntPtr p_list);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern int libvlc_audio_output_set (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String psz_name);

		/// <summary>
		/// Selects a device id within the named output module. This call reports no result, so a
		/// failure is not visible here.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_audio_output_device_set (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String psz_audio_output, [MarshalAs(UnmanagedType.LPStr)] String psz_device_id);

		/// <summary>
		/// Lists the devices of the output module named by aout, and the list is freed with
		/// libvlc_audio_output_device_list_release.
		/// </summary>
		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr libvlc_audio_output_device_list_get (IntPtr p_instance, [MarshalAs(UnmanagedType.LPStr)] String aout);

		[DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
		public static extern void libvlc_audio_output_device_list_release (IntPtr p_list);

		#endregion

		#region Singleton

		/// <summary>
		/// Holds the single instance once construction has succeeded. It stays null after a failed
		/// construction, so the next access tries again.
		/// </summary>
		private static LibVLC _instance;

		/// <summary>
		/// The first access loads the native library and resolves its functions, so it can throw
		/// the ArgumentException raised in LoadMethodsFromLibrary. The null check is not guarded
		/// against two threads entering it at the same time.
		/// </summary>
		public static LibVLC Instance
		{
			get
			{
				if (_instance == null)
					_instance = new LibVLC();
				return _instance;
			}
		}

		#endregion

		#region Delegates

		/// <summary>
		/// Each delegate mirrors the DllImport signature above with the same Cdecl convention and
		/// string marshalling, so a call through a resolved function pointer passes arguments
		/// exactly as the direct binding would.
		/// </summary>
		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_video_set_aspect_ratio_sign (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string psz_aspect);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_log_unset_sign (IntPtr p_instance);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_log_set_sign (IntPtr p_instance, IntPtr callback, IntPtr data);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_new_sign (int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] String[] argv);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_release_sign (IntPtr libvlc_instance_t);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_get_version_sign ();

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_event_attach_sign (IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_event_detach_sign (IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_new_location_sign (IntPtr p_instance, [MarshalAs(UnmanagedType.LPStr)] String path);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_new_path_sign (IntPtr p_instance, [MarshalAs(UnmanagedType.LPStr)] String path);

		/// <summary>
		/// This delegate takes a single option string, which is why Libvlc_media_add_option calls
		/// it once per element when the library was loaded by handle.
		/// </summary>
		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_add_option_sign (IntPtr p_md, [MarshalAs(UnmanagedType.LPStr)] String option);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_release_sign (IntPtr libvlc_media_inst);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_get_mrl_sign (IntPtr p_md);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_get_meta_sign (IntPtr p_md, lib_meta e_meta);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_event_manager_sign (IntPtr p_md);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_parse_sign (IntPtr media);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_parse_async_sign (IntPtr media);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate bool libvlc_media_is_parsed_sign (IntPtr p_md);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_player_new_sign (IntPtr p_libvlc_instance);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_player_release_sign (IntPtr libvlc_mediaplayer);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_player_set_media_sign (IntPtr libvlc_media_player_t, IntPtr libvlc_media_t);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_media_player_event_manager_sign (IntPtr libvlc_media_player_t);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_media_player_is_playing_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_media_player_play_sign (IntPtr libvlc_mediaplayer);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_player_set_pause_sign (IntPtr mp, int do_pause);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_player_pause_sign (IntPtr libvlc_mediaplayer);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_player_stop_sign (IntPtr libvlc_mediaplayer);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_video_set_callbacks_sign (IntPtr mp, IntPtr @lock, IntPtr unlock, IntPtr display, IntPtr opaque);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_video_set_format_sign (IntPtr mp, [MarshalAs(UnmanagedType.LPStr)] String chroma, uint width, uint height, uint pitch);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_video_set_format_callbacks_sign (IntPtr mp, IntPtr setup, IntPtr cleanup);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate long libvlc_media_player_get_length_sign (IntPtr libvlc_mediaplayer);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate long libvlc_media_player_get_time_sign (IntPtr libvlc_mediaplayer);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_player_set_time_sign (IntPtr libvlc_mediaplayer, long time);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate float libvlc_media_player_get_position_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_media_player_set_position_sign (IntPtr p_mi, float f_pos);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate bool libvlc_media_player_will_play_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate float libvlc_media_player_get_rate_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_media_player_set_rate_sign (IntPtr p_mi, float rate);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate lib_state libvlc_media_player_get_state_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate float libvlc_media_player_get_fps_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_video_get_size_sign (IntPtr p_mi, uint num, out uint px, out uint py);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate float libvlc_video_get_scale_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_video_set_scale_sign (IntPtr p_mi, float f_factor);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_video_take_snapshot_sign (IntPtr p_mi, uint stream, [MarshalAs(UnmanagedType.LPStr)] String filePath, uint i_width, uint i_height);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_video_get_spu_count_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_video_get_spu_description_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_video_get_spu_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_video_set_spu_sign (IntPtr p_mi, int i_spu);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_video_set_subtitle_file_sign (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String path);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_audio_get_track_count_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_audio_get_track_description_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_track_description_release_sign (IntPtr p_track_description);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_audio_get_track_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_audio_set_track_sign (IntPtr p_mi, int i_track);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_audio_get_volume_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_audio_set_volume_sign (IntPtr p_mi, int volume);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_audio_set_mute_sign (IntPtr p_mi, bool mute);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate bool libvlc_audio_get_mute_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_audio_output_list_get_sign (IntPtr p_mi);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_audio_output_list_release_sign (IntPtr p_list);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate int libvlc_audio_output_set_sign (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String psz_name);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_audio_output_device_set_sign (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String psz_audio_output, [MarshalAs(UnmanagedType.LPStr)] String psz_device_id);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate IntPtr libvlc_audio_output_device_list_get_sign (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String aout);

		[UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
		private delegate void libvlc_audio_output_device_list_release_sign (IntPtr p_list);


		/// <summary>
		/// The delegate fields below are filled only by LoadMethodsFromLibrary and stay null when
		/// no handle was loaded. Every public wrapper checks _libHandler before invoking one, so a
		/// null field is reached only if the handle is nonzero while resolution did not complete.
		/// </summary>
		private libvlc_video_set_aspect_ratio_sign _libvlc_video_set_aspect_ratio;
		private libvlc_log_unset_sign _libvlc_log_unset;
		private libvlc_log_set_sign _libvlc_log_set;
		private libvlc_new_sign _libvlc_new;
		private libvlc_release_sign _libvlc_release;
		private libvlc_get_version_sign _libvlc_get_version;
		private libvlc_event_attach_sign _libvlc_event_attach;
		private libvlc_event_detach_sign _libvlc_event_detach;
		private libvlc_media_new_location_sign _libvlc_media_new_location;
		private libvlc_media_new_path_sign _libvlc_media_new_path;
		private libvlc_media_add_option_sign _libvlc_media_add_option;
		private libvlc_media_release_sign _libvlc_media_release;
		private libvlc_media_get_mrl_sign _libvlc_media_get_mrl;
		private libvlc_media_get_meta_sign _libvlc_media_get_meta;
		private libvlc_media_event_manager_sign _libvlc_media_event_manager;
		private libvlc_media_parse_sign _libvlc_media_parse;
		private libvlc_media_parse_async_sign _libvlc_media_parse_async;
		private libvlc_media_is_parsed_sign _libvlc_media_is_parsed;
		private libvlc_media_player_new_sign _libvlc_media_player_new;
		private libvlc_media_player_release_sign _libvlc_media_player_release;
		private libvlc_media_player_set_media_sign _libvlc_media_player_set_media;
		private libvlc_media_player_event_manager_sign _libvlc_media_player_event_manager;
		private libvlc_media_player_is_playing_sign _libvlc_media_player_is_playing;
		private libvlc_media_player_play_sign _libvlc_media_player_play;
		private libvlc_media_player_set_pause_sign _libvlc_media_player_set_pause;
		private libvlc_media_player_pause_sign _libvlc_media_player_pause;
		private libvlc_media_player_stop_sign _libvlc_media_player_stop;
		private libvlc_video_set_callbacks_sign _libvlc_video_set_callbacks;
		private libvlc_video_set_format_sign _libvlc_video_set_format;
		private libvlc_video_set_format_callbacks_sign _libvlc_video_set_format_callbacks;
		private libvlc_media_player_get_length_sign _libvlc_media_player_get_length;
		private libvlc_media_player_get_time_sign _libvlc_media_player_get_time;
		private libvlc_media_player_set_time_sign _libvlc_media_player_set_time;
		private libvlc_media_player_get_position_sign _libvlc_media_player_get_position;
		private libvlc_media_player_set_position_sign _libvlc_media_player_set_position;
		private libvlc_media_player_will_play_sign _libvlc_media_player_will_play;
		private libvlc_media_player_get_rate_sign _libvlc_media_player_get_rate;
		private libvlc_media_player_set_rate_sign _libvlc_media_player_set_rate;
		private libvlc_media_player_get_state_sign _libvlc_media_player_get_state;
		private libvlc_media_player_get_fps_sign _libvlc_media_player_get_fps;
		private libvlc_video_get_size_sign _libvlc_video_get_size;
		private libvlc_video_get_scale_sign _libvlc_video_get_scale;
		private libvlc_video_set_scale_sign _libvlc_video_set_scale;
		private libvlc_video_take_snapshot_sign _libvlc_video_take_snapshot;
		private libvlc_video_get_spu_count_sign _libvlc_video_get_spu_count;
		private libvlc_video_get_spu_description_sign _libvlc_video_get_spu_description;
		private libvlc_video_get_spu_sign _libvlc_video_get_spu;
		private libvlc_video_set_spu_sign _libvlc_video_set_spu;
		private libvlc_video_set_subtitle_file_sign _libvlc_video_set_subtitle_file;
		private libvlc_audio_get_track_count_sign _libvlc_audio_get_track_count;
		private libvlc_audio_get_track_description_sign _libvlc_audio_get_track_description;
		private libvlc_track_description_release_sign _libvlc_track_description_release;
		private libvlc_audio_get_track_sign _libvlc_audio_get_track;
		private libvlc_audio_set_track_sign _libvlc_audio_set_track;
		private libvlc_audio_get_volume_sign _libvlc_audio_get_volume;
		private libvlc_audio_set_volume_sign _libvlc_audio_set_volume;
		private libvlc_audio_set_mute_sign _libvlc_audio_set_mute;
		private libvlc_audio_get_mute_sign _libvlc_audio_get_mute;
		private libvlc_audio_output_list_get_sign _libvlc_audio_output_list_get;
		private libvlc_audio_output_list_release_sign _libvlc_audio_output_list_release;
		private libvlc_audio_output_set_sign _libvlc_audio_output_set;
		private libvlc_audio_output_device_set_sign _libvlc_audio_output_device_set;
		private libvlc_audio_output_device_list_get_sign _libvlc_audio_output_device_list_get;
		private libvlc_audio_output_device_list_release_sign _libvlc_audio_output_device_list_release;

		#endregion

		#region Private Fields

		/// <summary>
		/// This handle decides, for every public wrapper, between the resolved delegates (nonzero)
		/// and the DllImport declarations (zero).
		/// </summary>
		private IntPtr _libHandler = IntPtr.Zero;
		/// <summary>
		/// The name must be a compile-time constant because DllImport attribute arguments require
		/// one, and the same name is given to LibraryLoaderHelper.Load.
		/// </summary>
		private const string LIB_NAME = "libvlc";

		#endregion

		/// <summary>
		/// The constructor is private so that Instance is the only way to create the object, which
		/// keeps the library loaded once per process while the singleton lives.
		/// </summary>
		private LibVLC()
		{
			// A zero handle here is not an error: it leaves every wrapper on the DllImport path.
			_libHandler = LibraryLoaderHelper.Load(LIB_NAME);

			//Load Method from library
			LoadMethodsFromLibrary(_libHandler);
		}


		#region Private Methods
		/// <summary>
		/// Resolves every export into its delegate field in one pass. If any single lookup throws,
		/// the catch below stops the whole load, and fields assigned before the failing name keep
		/// their values.
		/// </summary>
		private void LoadMethodsFromLibrary(IntPtr handler)
		{
			//In case the library was not loaded there is no need to load methods.
			if (handler == IntPtr.Zero)
			{
				// Returning here leaves all delegate fields null, which is consistent because the
				// wrappers will not read them while _libHandler is zero.
				return;
			}
			try
			{
				// The explicit cast converts the helper's result to the field's delegate type. The
				// string argument is the exact export name and must match the native symbol.
				this._libvlc_video_set_aspect_ratio =
						(libvlc_video_set_aspect_ratio_sign)LibraryLoaderHelper.GetMethod<libvlc_video_set_aspect_ratio_sign>(handler, "libvlc_video_set_aspect_ratio");

				this._libvlc_log_unset =
						(libvlc_log_unset_sign)LibraryLoaderHelper.GetMethod<libvlc_log_unset_sign>(handler, "libvlc_log_unset");

				this._libvlc_log_set =
						(libvlc_log_set_sign)LibraryLoaderHelper.GetMethod<libvlc_log_set_sign>(handler, "libvlc_log_set");

				this._libvlc_new =
						(libvlc_new_sign)LibraryLoaderHelper.GetMethod<libvlc_new_sign>(handler, "libvlc_new");

				this._libvlc_release =
						(libvlc_release_sign)LibraryLoaderHelper.GetMethod<libvlc_release_sign>(handler, "libvlc_release");

				this._libvlc_get_version =
						(libvlc_get_version_sign)LibraryLoaderHelper.GetMethod<libvlc_get_version_sign>(handler, "libvlc_get_version");

				this._libvlc_event_attach =
						(libvlc_event_attach_sign)LibraryLoaderHelper.GetMethod<libvlc_event_attach_sign>(handler, "libvlc_event_attach");

				this._libvlc_event_detach =
						(libvlc_event_detach_sign)LibraryLoaderHelper.GetMethod<libvlc_event_detach_sign>(handler, "libvlc_event_detach");

				this._libvlc_media_new_location =
						(libvlc_media_new_location_sign)LibraryLoaderHelper.GetMethod<libvlc_media_new_location_sign>(handler, "libvlc_media_new_location");

				this._libvlc_media_new_path =
						(libvlc_media_new_path_sign)LibraryLoaderHelper.GetMethod<libvlc_media_new_path_sign>(handler, "libvlc_media_new_path");

			
				// The export name resolved here is the same one the array DllImport declares, but
				// the delegate passes one string per call.
				this._libvlc_media_add_option =
						(libvlc_media_add_option_sign)LibraryLoaderHelper.GetMethod<libvlc_media_add_option_sign>(handler, "libvlc_media_add_option");

				this._libvlc_media_release =
						(libvlc_media_release_sign)LibraryLoaderHelper.GetMethod<libvlc_media_release_sign>(handler, "libvlc_media_release");

				this._libvlc_media_get_mrl =
						(libvlc_media_get_mrl_sign)LibraryLoaderHelper.GetMethod<libvlc_media_get_mrl_sign>(handler, "libvlc_media_get_mrl");

				this._libvlc_media_get_meta =
						(libvlc_media_get_meta_sign)LibraryLoaderHelper.GetMethod<libvlc_media_get_meta_sign>(handler, "libvlc_media_get_meta");

				this._libvlc_media_event_manager =
						(libvlc_media_event_manager_sign)LibraryLoaderHelper.GetMethod<libvlc_media_event_manager_sign>(handler, "libvlc_media_event_manager");

				this._libvlc_media_parse =
						(libvlc_media_parse_sign)LibraryLoaderHelper.GetMethod<libvlc_media_parse_sign>(handler, "libvlc_media_parse");

				this._libvlc_media_parse_async =
						(libvlc_media_parse_async_sign)LibraryLoaderHelper.GetMethod<libvlc_media_parse_async_sign>(handler, "libvlc_media_parse_async");

				this._libvlc_media_is_parsed =
						(libvlc_media_is_parsed_sign)LibraryLoaderHelper.GetMethod<libvlc_media_is_parsed_sign>(handler, "libvlc_media_is_parsed");

				this._libvlc_media_player_new =
						(libvlc_media_player_new_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_new_sign>(handler, "libvlc_media_player_new");

				this._libvlc_media_player_release =
						(libvlc_media_player_release_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_release_sign>(handler, "libvlc_media_player_release");

				this._libvlc_media_player_set_media =
						(libvlc_media_player_set_media_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_set_media_sign>(handler, "libvlc_media_player_set_media");

				this._libvlc_media_player_event_manager =
						(libvlc_media_player_event_manager_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_event_manager_sign>(handler, "libvlc_media_player_event_manager");

				this._libvlc_media_player_is_playing =
						(libvlc_media_player_is_playing_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_is_playing_sign>(handler, "libvlc_media_player_is_playing");

				this._libvlc_media_player_play =
						(libvlc_media_player_play_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_play_sign>(handler, "libvlc_media_player_play");

				this._libvlc_media_player_set_pause =
						(libvlc_media_player_set_pause_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_set_pause_sign>(handler, "libvlc_media_player_set_pause");

				this._libvlc_media_player_pause =
						(libvlc_media_player_pause_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_pause_sign>(handler, "libvlc_media_player_pause");

				this._libvlc_media_player_stop =
						(libvlc_media_player_stop_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_stop_sign>(handler, "libvlc_media_player_stop");

				this._libvlc_video_set_callbacks =
						(libvlc_video_set_callbacks_sign)LibraryLoaderHelper.GetMethod<libvlc_video_set_callbacks_sign>(handler, "libvlc_video_set_callbacks");

				this._libvlc_video_set_format =
						(libvlc_video_set_format_sign)LibraryLoaderHelper.GetMethod<libvlc_video_set_format_sign>(handler, "libvlc_video_set_format");

				this._libvlc_video_set_format_callbacks =
						(libvlc_video_set_format_callbacks_sign)LibraryLoaderHelper.GetMethod<libvlc_video_set_format_callbacks_sign>(handler, "libvlc_video_set_format_callbacks");

				this._libvlc_media_player_get_length =
						(libvlc_media_player_get_length_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_get_length_sign>(handler, "libvlc_media_player_get_length");

				this._libvlc_media_player_get_time =
						(libvlc_media_player_get_time_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_get_time_sign>(handler, "libvlc_media_player_get_time");

				this._libvlc_media_player_set_time =
						(libvlc_media_player_set_time_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_set_time_sign>(handler, "libvlc_media_player_set_time");

				this._libvlc_media_player_get_position =
						(libvlc_media_player_get_position_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_get_position_sign>(handler, "libvlc_media_player_get_position");

				this._libvlc_media_player_set_position =
						(libvlc_media_player_set_position_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_set_position_sign>(handler, "libvlc_media_player_set_position");

				this._libvlc_media_player_will_play =
						(libvlc_media_player_will_play_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_will_play_sign>(handler, "libvlc_media_player_will_play");

				this._libvlc_media_player_get_rate =
						(libvlc_media_player_get_rate_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_get_rate_sign>(handler, "libvlc_media_player_get_rate");

				this._libvlc_media_player_set_rate =
						(libvlc_media_player_set_rate_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_set_rate_sign>(handler, "libvlc_media_player_set_rate");

				this._libvlc_media_player_get_state =
						(libvlc_media_player_get_state_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_get_state_sign>(handler, "libvlc_media_player_get_state");

				this._libvlc_media_player_get_fps =
						(libvlc_media_player_get_fps_sign)LibraryLoaderHelper.GetMethod<libvlc_media_player_get_fps_sign>(handler, "libvlc_media_player_get_fps");

				this._libvlc_video_get_size =
						(libvlc_video_get_size_sign)LibraryLoaderHelper.GetMethod<libvlc_video_get_size_sign>(handler, "libvlc_video_get_size");

				this._libvlc_video_get_scale =
						(libvlc_video_get_scale_sign)LibraryLoaderHelper.GetMethod<libvlc_video_get_scale_sign>(handler, "libvlc_video_get_scale");

				this._libvlc_video_set_scale =
						(libvlc_video_set_scale_sign)LibraryLoaderHelper.GetMethod<libvlc_video_set_scale_sign>(handler, "libvlc_video_set_scale");

				this._libvlc_video_take_snapshot =
						(libvlc_video_take_snapshot_sign)LibraryLoaderHelper.GetMethod<libvlc_video_take_snapshot_sign>(handler, "libvlc_video_take_snapshot");

				this._libvlc_video_get_spu_count =
						(libvlc_video_get_spu_count_sign)LibraryLoaderHelper.GetMethod<libvlc_video_get_spu_count_sign>(handler, "libvlc_video_get_spu_count");

				this._libvlc_video_get_spu_description =
						(libvlc_video_get_spu_description_sign)LibraryLoaderHelper.GetMethod<libvlc_video_get_spu_description_sign>(handler, "libvlc_video_get_spu_description");

				this._libvlc_video_get_spu =
						(libvlc_video_get_spu_sign)LibraryLoaderHelper.GetMethod<libvlc_video_get_spu_sign>(handler, "libvlc_video_get_spu");

				this._libvlc_video_set_spu =
						(libvlc_video_set_spu_sign)LibraryLoaderHelper.GetMethod<libvlc_video_set_spu_sign>(handler, "libvlc_video_set_spu");

				this._libvlc_video_set_subtitle_file =
						(libvlc_video_set_subtitle_file_sign)LibraryLoaderHelper.GetMethod<libvlc_video_set_subtitle_file_sign>(handler, "libvlc_video_set_subtitle_file");

				this._libvlc_audio_get_track_count =
						(libvlc_audio_get_track_count_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_get_track_count_sign>(handler, "libvlc_audio_get_track_count");

				this._libvlc_audio_get_track_description =
						(libvlc_audio_get_track_description_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_get_track_description_sign>(handler, "libvlc_audio_get_track_description");

				this._libvlc_track_description_release =
						(libvlc_track_description_release_sign)LibraryLoaderHelper.GetMethod<libvlc_track_description_release_sign>(handler, "libvlc_track_description_release");

				this._libvlc_audio_get_track =
						(libvlc_audio_get_track_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_get_track_sign>(handler, "libvlc_audio_get_track");

				this._libvlc_audio_set_track =
						(libvlc_audio_set_track_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_set_track_sign>(handler, "libvlc_audio_set_track");

				this._libvlc_audio_get_volume =
						(libvlc_audio_get_volume_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_get_volume_sign>(handler, "libvlc_audio_get_volume");

				this._libvlc_audio_set_volume =
						(libvlc_audio_set_volume_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_set_volume_sign>(handler, "libvlc_audio_set_volume");

				this._libvlc_audio_set_mute =
						(libvlc_audio_set_mute_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_set_mute_sign>(handler, "libvlc_audio_set_mute");

				this._libvlc_audio_get_mute =
						(libvlc_audio_get_mute_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_get_mute_sign>(handler, "libvlc_audio_get_mute");

				this._libvlc_audio_output_list_get =
						(libvlc_audio_output_list_get_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_output_list_get_sign>(handler, "libvlc_audio_output_list_get");

				this._libvlc_audio_output_list_release =
						(libvlc_audio_output_list_release_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_output_list_release_sign>(handler, "libvlc_audio_output_list_release");

				this._libvlc_audio_output_set =
						(libvlc_audio_output_set_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_output_set_sign>(handler, "libvlc_audio_output_set");

				this._libvlc_audio_output_device_set =
						(libvlc_audio_output_device_set_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_output_device_set_sign>(handler, "libvlc_audio_output_device_set");

				this._libvlc_audio_output_device_list_get =
						(libvlc_audio_output_device_list_get_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_output_device_list_get_sign>(handler, "libvlc_audio_output_device_list_get");

				this._libvlc_audio_output_device_list_release =
						(libvlc_audio_output_device_list_release_sign)LibraryLoaderHelper.GetMethod<libvlc_audio_output_device_list_release_sign>(handler, "libvlc_audio_output_device_list_release");

			}
			catch (Exception e)
			{
				// Unloading the handle before throwing releases the library that could not be
				// fully resolved.
				LibraryLoaderHelper.UnLoad(_libHandler);
				// The original exception is kept as the inner exception and its message is
				// appended. "libvlcDirectory" is given as the parameter name of the
				// ArgumentException.
				throw new ArgumentException("No suitable libvlc could be found in the provided path: " + e.Message + "", "libvlcDirectory", e);
			}
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Every public method from here on follows the same shape: call the resolved delegate when
		/// a handle was loaded, otherwise call the DllImport binding. Both paths take the same
		/// arguments and return the same value.
		/// </summary>
		public void Libvlc_video_set_aspect_ratio (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] string psz_aspect)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_video_set_aspect_ratio (p_mi, psz_aspect);
			}
			else
				libvlc_video_set_aspect_ratio (p_mi, psz_aspect);
		}

		public void Libvlc_log_unset (IntPtr p_instance)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_log_unset (p_instance);
			}
			else
				libvlc_log_unset (p_instance);
		}

		public void Libvlc_log_set (IntPtr p_instance, IntPtr callback, IntPtr data)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_log_set (p_instance, callback, data);
			}
			else
				libvlc_log_set (p_instance, callback, data);
		}

		/// <summary>
		/// A zero result means libvlc could not create an instance from these arguments. Callers
		/// must check for it before using the handle.
		/// </summary>
		public IntPtr Libvlc_new (int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] String[] argv)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_new (argc, argv);
			}
			else
				return libvlc_new (argc, argv);
		}

		public void Libvlc_release (IntPtr libvlc_instance_t)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_release (libvlc_instance_t);
			}
			else
				libvlc_release (libvlc_instance_t);
		}

		/// <summary>
		/// Converting the result, for example with Marshal.PtrToStringAnsi, is left to the caller.
		/// Both paths return the same kind of pointer.
		/// </summary>
		public IntPtr Libvlc_get_version ()
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_get_version ();
			}
			else
				return libvlc_get_version ();
		}

		/// <summary>
		/// The native result is returned unchanged on both paths: 0 means registered.
		/// </summary>
		public int Libvlc_event_attach (IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_event_attach (p_event_manager, i_event_type, f_callback, user_data);
			}
			else
				return libvlc_event_attach (p_event_manager, i_event_type, f_callback, user_data);
		}

		/// <summary>
		/// To remove a handler, pass back exactly the values that were used when it was attached.
		/// </summary>
		public void Libvlc_event_detach (IntPtr p_event_manager, lib_event i_event_type, IntPtr f_callback, IntPtr user_data)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_event_detach (p_event_manager, i_event_type, f_callback, user_data);
			}
			else
				libvlc_event_detach (p_event_manager, i_event_type, f_callback, user_data);
		}


		/// <summary>
		/// path is forwarded unchanged, so its format is whatever libvlc accepts as a media
		/// location.
		/// </summary>
		public IntPtr Libvlc_media_new_location (IntPtr p_instance, String path)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_new_location (p_instance, path);
			}
			else
				return libvlc_media_new_location (p_instance, path);
		}

		public IntPtr Libvlc_media_new_path (IntPtr p_instance, String path)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_new_path (p_instance, path);
			}
			else
				return libvlc_media_new_path (p_instance, path);
		}

		/// <summary>
		/// Each element is passed as its own native call on both paths. An empty array makes no
		/// native call, and a null array throws NullReferenceException from the foreach.
		/// </summary>
		public void Libvlc_media_add_option (IntPtr p_md, String[] options)
		{
			if (_libHandler != IntPtr.Zero)
			{
				// Options are applied in array order, one at a time, to the same media handle.
				foreach (String option in options)
					_libvlc_media_add_option (p_md, option);
			}
			else
				foreach (String option in options)
					libvlc_media_add_option_single (p_md, option);
		}

		public void Libvlc_media_release (IntPtr libvlc_media_inst)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_release (libvlc_media_inst);
			}
			else
				libvlc_media_release (libvlc_media_inst);
		}

		public IntPtr Libvlc_media_get_mrl (IntPtr p_md)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_get_mrl (p_md);
			}
			else
				return libvlc_media_get_mrl (p_md);
		}

		public IntPtr Libvlc_media_get_meta (IntPtr p_md, lib_meta e_meta)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_get_meta (p_md, e_meta);
			}
			else
				return libvlc_media_get_meta (p_md, e_meta);
		}

		public IntPtr Libvlc_media_event_manager (IntPtr p_md)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_event_manager (p_md);
			}
			else
				return libvlc_media_event_manager (p_md);
		}

		public void Libvlc_media_parse (IntPtr media)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_parse (media);
			}
			else
				libvlc_media_parse (media);
		}

		public void Libvlc_media_parse_async (IntPtr media)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_parse_async (media);
			}
			else
				libvlc_media_parse_async (media);
		}

		/// <summary>
		/// This is useful for polling after Libvlc_media_parse_async, since that call returns
		/// before parsing ends.
		/// </summary>
		public bool Libvlc_media_is_parsed (IntPtr p_md)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_is_parsed (p_md);
			}
			else
				return libvlc_media_is_parsed (p_md);
		}


		public IntPtr Libvlc_media_player_new (IntPtr p_libvlc_instance)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_new (p_libvlc_instance);
			}
			else
				return libvlc_media_player_new (p_libvlc_instance);
		}

		public void Libvlc_media_player_release (IntPtr libvlc_mediaplayer)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_player_release (libvlc_mediaplayer);
			}
			else
				libvlc_media_player_release (libvlc_mediaplayer);
		}

		/// <summary>
		/// After this call the player holds its own reference, so the media handle can be released
		/// by the caller.
		/// </summary>
		public void Libvlc_media_player_set_media (IntPtr libvlc_media_player_t, IntPtr libvlc_media_t)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_player_set_media (libvlc_media_player_t, libvlc_media_t);
			}
			else
				libvlc_media_player_set_media (libvlc_media_player_t, libvlc_media_t);
		}

		public IntPtr Libvlc_media_player_event_manager (IntPtr libvlc_media_player_t)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_event_manager (libvlc_media_player_t);
			}
			else
				return libvlc_media_player_event_manager (libvlc_media_player_t);
		}

		public int Libvlc_media_player_is_playing (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_is_playing (p_mi);
			}
			else
				return libvlc_media_player_is_playing (p_mi);
		}

		public int Libvlc_media_player_play (IntPtr libvlc_mediaplayer)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_play (libvlc_mediaplayer);
			}
			else
				return libvlc_media_player_play (libvlc_mediaplayer);
		}

		/// <summary>
		/// Use this wrapper when the target state is known, and Libvlc_media_player_pause when a
		/// toggle is wanted.
		/// </summary>
		public void Libvlc_media_player_set_pause (IntPtr mp, int do_pause)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_player_set_pause (mp, do_pause);
			}
			else
				libvlc_media_player_set_pause (mp, do_pause);
		}

		public void Libvlc_media_player_pause (IntPtr libvlc_mediaplayer)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_player_pause (libvlc_mediaplayer);
			}
			else
				libvlc_media_player_pause (libvlc_mediaplayer);
		}

		public void Libvlc_media_player_stop (IntPtr libvlc_mediaplayer)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_player_stop (libvlc_mediaplayer);
			}
			else
				libvlc_media_player_stop (libvlc_mediaplayer);
		}

		/// <summary>
		/// The pointer arguments are forwarded as raw addresses, so the wrapper does nothing to
		/// keep any underlying delegates alive.
		/// </summary>
		public void Libvlc_video_set_callbacks (IntPtr mp, IntPtr @lock, IntPtr unlock, IntPtr display, IntPtr opaque)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_video_set_callbacks (mp, @lock, unlock, display, opaque);
			}
			else
				libvlc_video_set_callbacks (mp, @lock, unlock, display, opaque);
		}

		/// <summary>
		/// width, height and pitch are unsigned and forwarded unchanged. The pitch is not derived
		/// from the width here, so it must be computed by the caller.
		/// </summary>
		public void Libvlc_video_set_format (IntPtr mp, [MarshalAs(UnmanagedType.LPStr)] String chroma, uint width, uint height, uint pitch)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_video_set_format (mp, chroma, width, height, pitch);
			}
			else
				libvlc_video_set_format (mp, chroma, width, height, pitch);
		}

		public void Libvlc_video_set_format_callbacks (IntPtr mp, IntPtr setup, IntPtr cleanup)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_video_set_format_callbacks (mp, setup, cleanup);
			}
			else
				libvlc_video_set_format_callbacks (mp, setup, cleanup);
		}

		/// <summary>
		/// This can return -1 for a player without media, so callers cannot assume a non-negative
		/// length.
		/// </summary>
		public long Libvlc_media_player_get_length (IntPtr libvlc_mediaplayer)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_get_length (libvlc_mediaplayer);
			}
			else
				return libvlc_media_player_get_length (libvlc_mediaplayer);
		}

		public long Libvlc_media_player_get_time (IntPtr libvlc_mediaplayer)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_get_time (libvlc_mediaplayer);
			}
			else
				return libvlc_media_player_get_time (libvlc_mediaplayer);
		}

		public void Libvlc_media_player_set_time (IntPtr libvlc_mediaplayer, long time)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_player_set_time (libvlc_mediaplayer, time);
			}
			else
				libvlc_media_player_set_time (libvlc_mediaplayer, time);
		}

		/// <summary>
		/// Returns a fraction, not a time. Multiply it by Libvlc_media_player_get_length to get
		/// milliseconds.
		/// </summary>
		public float Libvlc_media_player_get_position (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_get_position (p_mi);
			}
			else
				return libvlc_media_player_get_position (p_mi);
		}

		public void Libvlc_media_player_set_position (IntPtr p_mi, float f_pos)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_media_player_set_position (p_mi, f_pos);
			}
			else
				libvlc_media_player_set_position (p_mi, f_pos);
		}

		public bool Libvlc_media_player_will_play (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_will_play (p_mi);
			}
			else
				return libvlc_media_player_will_play (p_mi);
		}

		public float Libvlc_media_player_get_rate (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_get_rate (p_mi);
			}
			else
				return libvlc_media_player_get_rate (p_mi);
		}

		/// <summary>
		/// Returns the native status, where -1 means the rate was not applied.
		/// </summary>
		public int Libvlc_media_player_set_rate (IntPtr p_mi, float rate)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_set_rate (p_mi, rate);
			}
			else
				return libvlc_media_player_set_rate (p_mi, rate);
		}

		public lib_state Libvlc_media_player_get_state (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_get_state (p_mi);
			}
			else
				return libvlc_media_player_get_state (p_mi);
		}

		public float Libvlc_media_player_get_fps (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_media_player_get_fps (p_mi);
			}
			else
				return libvlc_media_player_get_fps (p_mi);
		}

		/// <summary>
		/// The out parameters are passed straight through on both paths, so px and py are always
		/// assigned on return, even when the result is -1.
		/// </summary>
		public int Libvlc_video_get_size (IntPtr p_mi, uint num, out uint px, out uint py)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_video_get_size (p_mi, num, out px, out py);
			}
			else
				return libvlc_video_get_size (p_mi, num, out px, out py);
		}

		public float Libvlc_video_get_scale (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_video_get_scale (p_mi);
			}
			else
				return libvlc_video_get_scale (p_mi);
		}

		public void Libvlc_video_set_scale (IntPtr p_mi, float f_factor)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_video_set_scale (p_mi, f_factor);
			}
			else
				libvlc_video_set_scale (p_mi, f_factor);
		}

		/// <summary>
		/// This call reports no result, so whether the snapshot file was written must be checked
		/// separately.
		/// </summary>
		public void Libvlc_video_take_snapshot (IntPtr p_mi, uint stream, [MarshalAs(UnmanagedType.LPStr)] String filePath, uint i_width, uint i_height)
		{
			if (this._libHandler != IntPtr.Zero)
			{
				_libvlc_video_take_snapshot (p_mi, stream, filePath, i_width, i_height);
			}
			else
				libvlc_video_take_snapshot (p_mi, stream, filePath, i_width, i_height);
		}

		public int Libvlc_video_get_spu_count (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_video_get_spu_count (p_mi);
			}
			else
				return libvlc_video_get_spu_count (p_mi);
		}

		public IntPtr Libvlc_video_get_spu_description (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_video_get_spu_description (p_mi);
			}
			else
				return libvlc_video_get_spu_description (p_mi);
		}

		public int Libvlc_video_get_spu (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_video_get_spu (p_mi);
			}
			else
				return libvlc_video_get_spu (p_mi);
		}

		/// <summary>
		/// A value of -1 disables subtitles, and other values must be ids from the description
		/// list.
		/// </summary>
		public int Libvlc_video_set_spu (IntPtr p_mi, int i_spu)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_video_set_spu (p_mi, i_spu);
			}
			else
				return libvlc_video_set_spu (p_mi, i_spu);
		}

		public int Libvlc_video_set_subtitle_file (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String path)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_video_set_subtitle_file (p_mi, path);
			}
			else
				return libvlc_video_set_subtitle_file (p_mi, path);
		}

		public int Libvlc_audio_get_track_count (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_get_track_count (p_mi);
			}
			else
				return libvlc_audio_get_track_count (p_mi);
		}

		public IntPtr Libvlc_audio_get_track_description (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_get_track_description (p_mi);
			}
			else
				return libvlc_audio_get_track_description (p_mi);
		}

		/// <summary>
		/// Frees a description list returned by either the audio or the subtitle description getter
		/// in this class.
		/// </summary>
		public void Libvlc_track_description_release (IntPtr p_track_description)
		{
			if (_libHandler != IntPtr.Zero)
			{
				this._libvlc_track_description_release (p_track_description);
			}
			else
				libvlc_track_description_release (p_track_description);
		}

		public int Libvlc_audio_get_track (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_get_track (p_mi);
			}
			else
				return libvlc_audio_get_track (p_mi);
		}

		public int Libvlc_audio_set_track (IntPtr p_mi, int i_track)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_set_track (p_mi, i_track);
			}
			else
				return libvlc_audio_set_track (p_mi, i_track);
		}

		public int Libvlc_audio_get_volume (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_get_volume (p_mi);
			}
			else
				return libvlc_audio_get_volume (p_mi);
		}

		/// <summary>
		/// The volume is forwarded without clamping, so range checks are up to libvlc, which
		/// reports -1 on failure.
		/// </summary>
		public int Libvlc_audio_set_volume (IntPtr p_mi, int volume)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_set_volume (p_mi, volume);
			}
			else
				return libvlc_audio_set_volume (p_mi, volume);
		}

		/// <summary>
		/// The mute flag crosses as a 4-byte integer on both paths.
		/// </summary>
		public void Libvlc_audio_set_mute (IntPtr p_mi, bool mute)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_audio_set_mute (p_mi, mute);
			}
			else
				libvlc_audio_set_mute (p_mi, mute);
		}

		public bool Libvlc_audio_get_mute (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_get_mute (p_mi);
			}
			else
				return libvlc_audio_get_mute (p_mi);
		}

		/// <summary>
		/// The list returned here must go back through Libvlc_audio_output_list_release.
		/// </summary>
		public IntPtr Libvlc_audio_output_list_get (IntPtr p_mi)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_output_list_get (p_mi);
			}
			else
				return libvlc_audio_output_list_get (p_mi);
		}

		public void Libvlc_audio_output_list_release (IntPtr p_list)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_audio_output_list_release (p_list);
			}

			else
				libvlc_audio_output_list_release (p_list);
		}

		public int Libvlc_audio_output_set (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String psz_name)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_output_set (p_mi, psz_name);
			}
			else
				return libvlc_audio_output_set (p_mi, psz_name);
		}

		public void Libvlc_audio_output_device_set (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String psz_audio_output, [MarshalAs(UnmanagedType.LPStr)] String psz_device_id)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_audio_output_device_set (p_mi, psz_audio_output, psz_device_id);
			}
			else
				libvlc_audio_output_device_set (p_mi, psz_audio_output, psz_device_id);
		}

		/// <summary>
		/// aout names an output module from the output list. The returned device list is owned by
		/// the caller.
		/// </summary>
		public IntPtr Libvlc_audio_output_device_list_get (IntPtr p_mi, [MarshalAs(UnmanagedType.LPStr)] String aout)
		{
			if (_libHandler != IntPtr.Zero)
			{
				return _libvlc_audio_output_device_list_get (p_mi, aout);
			}
			else
				return libvlc_audio_output_device_list_get (p_mi, aout);
		}

		public void Libvlc_audio_output_device_list_release (IntPtr p_list)
		{
			if (_libHandler != IntPtr.Zero)
			{
				_libvlc_audio_output_device_list_release (p_list);
			}
			else
				libvlc_audio_output_device_list_release (p_list);
		}


		/// <summary>
		/// Unloads the handle obtained by the constructor. When no handle was loaded, nothing
		/// happens and the DllImport bindings are left as they are.
		/// </summary>
		public void Release ()
		{
			// The zero check keeps a library that was never loaded by handle from being passed to
			// UnLoad.
			if (_libHandler != IntPtr.Zero) {
				LibraryLoaderHelper.UnLoad (_libHandler);
			}
		}

		#endregion
	}
}
