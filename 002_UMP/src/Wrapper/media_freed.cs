using System;

namespace UMP.Wrapper
{
    internal struct media_freed
    {
        /// <summary>
        /// Already cleaned up media descriptor pointer.
        /// </summary>
        public IntPtr md;
    }
}
