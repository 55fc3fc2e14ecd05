/*
 * Managed view of one native track list node: id, name and pointer to the next node.
 */
using System;
using System.Runtime.InteropServices;

namespace UMP.Wrapper
{
    public struct libvlc_track_description_t
    {
        public int i_id;
        [MarshalAs(UnmanagedType.LPStr)]
        public string psz_name;
        public IntPtr p_next;
    }
}
