using System;
using System.Runtime.InteropServices;

namespace UMP.Helpers
{
    /// <summary>
    /// Loads a native library at run time and binds its exports to delegates, through the dynamic
    /// loader (dlopen, dlsym, dlclose).
    /// </summary>
    internal static class LibraryLoaderHelper
    {
        /// <summary>
        /// Resolve every symbol when the library is loaded, so a broken library fails in Load.
        /// </summary>
        private const int RTLD_NOW = 2;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string symbol);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();

        /// <summary>
        /// Tries the name as given, then with the ".so" suffix, so "libvlc" finds libvlc.so.
        /// Returns IntPtr.Zero when neither loads; callers then fall back to their DllImport path.
        /// </summary>
        public static IntPtr Load(string libraryName)
        {
            foreach (var name in new[] { libraryName, libraryName + ".so" })
            {
                IntPtr handle = dlopen(name, RTLD_NOW);
                if (handle != IntPtr.Zero)
                    return handle;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Binds one export to a delegate of type T; T must describe the export's native signature.
        /// Throws when the library has no such export.
        /// </summary>
        public static Delegate GetMethod<T>(IntPtr libraryHandle, string methodName)
        {
            dlerror();
            IntPtr method = dlsym(libraryHandle, methodName);
            if (method == IntPtr.Zero)
            {
                IntPtr error = dlerror();
                throw new EntryPointNotFoundException(error != IntPtr.Zero ? Marshal.PtrToStringAnsi(error) : methodName);
            }
            return Marshal.GetDelegateForFunctionPointer(method, typeof(T));
        }

        /// <summary>
        /// Drops the reference taken by Load; delegates bound from it must not be called afterwards.
        /// </summary>
        public static void UnLoad(IntPtr libraryHandle)
        {
            if (libraryHandle != IntPtr.Zero)
                dlclose(libraryHandle);
        }
    }
}
