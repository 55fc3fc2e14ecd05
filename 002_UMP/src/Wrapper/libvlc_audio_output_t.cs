using System;
using System.Runtime.InteropServices;

namespace UMP.Wrapper
{
    /// <summary>
    /// p_next is last; GetAudioOutputDevice reads psz_name of the first node.
    /// </summary>
    internal struct libvlc_audio_output_t
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string psz_name;
        [MarshalAs(UnmanagedType.LPStr)]
        public string psz_description;
        public IntPtr p_next; /**< Next element of the list, or NULL */
    }
}
