/*
 * Managed view of one native audio-device list node, read with Marshal.PtrToStructure; the field
 * order must match the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace UMP.Wrapper
{
    internal struct libvlc_audio_output_device_t
    {
        public IntPtr p_next;
        [MarshalAs(UnmanagedType.LPStr)]
        public string psz_device; /**< Device identifier string */
        [MarshalAs(UnmanagedType.LPStr)]
        public string psz_description; /**< User-friendly device description */
    }
}
