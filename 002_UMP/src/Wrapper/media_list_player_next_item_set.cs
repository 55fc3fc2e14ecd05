/*
 * Event payload: pointer to the item the list player moves to next.
 */
using System;

namespace UMP.Wrapper
{
    internal struct media_list_player_next_item_set
    {
        public IntPtr item;
    }
}
