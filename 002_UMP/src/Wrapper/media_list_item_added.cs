/*
 * Event payload: pointer to the media added to a list, and its index.
 */
using System;

namespace UMP.Wrapper
{
    internal struct media_list_item_added
    {
        public IntPtr item;
        public int index;
    }
}
