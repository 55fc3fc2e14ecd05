/*
 * Places every event payload struct at offset zero, so they overlap like a native C union and the
 * union is as large as its largest member. Only the member that matches the event's type holds
 * meaningful data. Reading any other member reads the same bytes as a different struct.
 */
using System.Runtime.InteropServices;

namespace UMP.Wrapper
{
    /// <summary>
    /// Explicit layout lets every field share offset zero; with sequential layout the members would
    /// sit one after another and stop matching the native union.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct MediaDescriptorUnion
    {
        [FieldOffset(0)]
        public media_meta_changed media_meta_changed;

        [FieldOffset(0)]
        public media_subitem_added media_subitem_added;

        [FieldOffset(0)]
        public media_duration_changed media_duration_changed;

        [FieldOffset(0)]
        public media_parsed_changed media_parsed_changed;

        [FieldOffset(0)]
        public media_freed media_freed;

        [FieldOffset(0)]
        public media_state_changed media_state_changed;

        [FieldOffset(0)]
        public media_player_position_changed media_player_position_changed;

        [FieldOffset(0)]
        public media_player_time_changed media_player_time_changed;

        [FieldOffset(0)]
        public media_player_title_changed media_player_title_changed;

        [FieldOffset(0)]
        public media_player_seekable_changed media_player_seekable_changed;

        [FieldOffset(0)]
        public media_player_pausable_changed media_player_pausable_changed;

        [FieldOffset(0)]
        public media_list_item_added media_list_item_added;

        [FieldOffset(0)]
        public media_list_will_add_item media_list_will_add_item;

        [FieldOffset(0)]
        public media_list_item_deleted media_list_item_deleted;

        [FieldOffset(0)]
        public media_list_will_delete_item media_list_will_delete_item;

        [FieldOffset(0)]
        public media_list_player_next_item_set media_list_player_next_item_set;

        [FieldOffset(0)]
        public media_player_snapshot_taken media_player_snapshot_taken;

        [FieldOffset(0)]
        public media_player_length_changed media_player_length_changed;

        [FieldOffset(0)]
        public vlm_media_event vlm_media_event;

        [FieldOffset(0)]
        public media_player_media_changed media_player_media_changed;
    }
}
