using System;

namespace UMP.Wrapper
{
    internal struct vlm_media_event
    {
        /// <summary>
        /// Name of vod media/ broadcast
        /// </summary>
        public IntPtr psz_media_name;
        ///<summary>
        ///Instance name
        ///</summary> 
        public IntPtr psz_instance_name;
    }
}
