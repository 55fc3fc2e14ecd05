/*
 * Event payload: native pointer to a newly added child media item.
 */
using System;

namespace UMP.Wrapper
{
    internal struct media_subitem_added
    {
        public IntPtr new_child;
    }
}
