/*
 * Event payload: pointer to the media deleted from a list, and its index.
 */
using System;

namespace UMP.Wrapper
{
    internal struct media_list_item_deleted
    {
        public IntPtr item;
        public int index;
    }
}
