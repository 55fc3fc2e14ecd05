using System;

namespace UMP.Wrapper
{
    /// <summary>
    /// Field order is the native layout: event type, source object, then the union. Reordering
    /// breaks marshalling.
    /// </summary>
    internal struct lib_event_struct
    {
        /// <summary>
        /// "lib_event" type as event
        /// </summary>
        public lib_event type;

        /// <summary>
        /// IntPtr to 'this' - event object
        /// for example: p_obj = MediaPlayer* or p_obj = MediaList* or p_obj = MediaDiscoverer*  
        /// </summary>
        public IntPtr p_obj;

        /// <summary>
        /// Event union. See <see cref="MediaDescriptorUnion"/>
        /// </summary>
        public MediaDescriptorUnion MediaDescriptor;
    }
}
