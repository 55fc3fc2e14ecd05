/*
 * Event payload: media about to be added to a list, and its index.
 */
using System;

namespace UMP.Wrapper
{
    internal struct media_list_will_add_item
    {
        public IntPtr item;
        public int index;
    }
}
