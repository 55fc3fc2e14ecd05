/*
 * Event payload: media about to be removed from a list, and its index.
 */
using System;

namespace UMP.Wrapper
{
    internal struct media_list_will_delete_item
    {
        public IntPtr item;
        public int index;
    }
}
