/*
 * Loads a native distorter library at run time and makes its shared-memory mesh functions callable
 * from managed code. Constructor loads the library by file name, falling back to subfolders under
 * StreamingAssets, then resolves nine exported symbols into static delegate fields. It succeeds
 * only when all nine resolve; otherwise it frees the library again. The wrappers in API check
 * IsLoaded before every native call, and only the two code getters call Constructor themselves, so
 * each other wrapper returns false or does nothing until Constructor has succeeded.
 * NFMemoryAccessAdquireLock copies the native block into the managed NFDISTORTER_SHAREDMEM layout,
 * and Destructor frees the library handle.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;

namespace TorleVia
{
    /// <summary>
    /// This class provides all the necessary low level access to the DLL. It uses the Platform Invoke Services.
    /// 
    /// In PInvoke, Data Marshaling refers to the process of converting data from one type into another.
    /// In this case, data may be converted between managed and unmanaged code,
    /// which for PInvoke purposes means converting between common language runtime types
    /// and the types defined within your unmanaged DLL.
    /// </summary>

    //-------------------------------------------------------------------------

    public static class NFDistorterInterfaceDLL
    {
        //===============================================================================================
        // Globals
        //===============================================================================================
        #region Globals
        
        private static string NFDllName = "NFDistorterInterface.DLL";

        /// <summary>
        /// Loaded instead of NFDllName when isMac is true; Linux and Windows both load NFDllName.
        /// </summary>
        private static string NFDllNameMAC = "libNFDistorterInterface.dylib";

        /// <summary>
        /// Handle from LoadLibrary or dlopen; IntPtr.Zero means not loaded, and IsLoaded tests only
        /// this field. Destructor resets it to zero, including when Constructor fails to resolve a
        /// symbol.
        /// </summary>
        static IntPtr DllHandle = IntPtr.Zero;
        #endregion
        //===============================================================================================
        // API
        //===============================================================================================
        public static class API
        {
            #region Constants
            /// <summary>
            /// This is the desired mesh size, is the number of quads on the shared memory mesh.
            /// </summary>
            public const Int32 NFDISTORTER_Mesh_Divisions = 160;

            /// <summary>
            /// This is the total outputs available from the shared memory
            /// </summary>
            public const Int32 NFDISTORTER_Output_Total = 2;
            #endregion
            //===============================================================================================
            // SHARED MEMORY INTERFACE
            //===============================================================================================
            #region Data_Structures
            #region NFDISTORTER_FVec2

            [StructLayout(LayoutKind.Sequential)]
            public struct NFDISTORTER_FVec2
            {
                #region Attributes

                /// <summary>
                /// Each field marshals as a 4-byte float, so under sequential layout the struct is
                /// 8 bytes with no padding.
                /// </summary>
                [MarshalAs(UnmanagedType.R4)]
                public float x;

                [MarshalAs(UnmanagedType.R4)]
                public float y;
                #endregion
            }
            #endregion
            #region NFDISTORTER_FVec3

            /// <summary>
            /// Three 4-byte floats in declaration order, so each element of the shared-memory
            /// arrays of this type is 12 bytes.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct NFDISTORTER_FVec3
            {
                #region Attributes

                [MarshalAs(UnmanagedType.R4)]
                public float x;

                [MarshalAs(UnmanagedType.R4)]
                public float y;

                [MarshalAs(UnmanagedType.R4)]
                public float z;
                #endregion
            }
            #endregion
            #region NFDISTORTER_Vertex

            /// <summary>
            /// Position followed by texture coordinates, five 4-byte floats, 20 bytes per vertex.
            /// Marshaling is sequential, so field order must match the native layout.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct NFDISTORTER_Vertex
            {
                #region Attributes

                [MarshalAs(UnmanagedType.R4)]
                public float x;
                [MarshalAs(UnmanagedType.R4)]
                public float y;
                [MarshalAs(UnmanagedType.R4)]
                public float z;

                [MarshalAs(UnmanagedType.R4)]
                public float tu;
                [MarshalAs(UnmanagedType.R4)]
                public float tv;
                #endregion
            }
            #endregion
            #region NFDISTORTER_SHAREDMEM

            /// <summary>
            /// Managed image of the block whose address NFMemoryAccessAdquireLock receives. From
            /// the SizeConst values: 102400 × 20 = 2,048,000 bytes of vertices, plus 2 × 102400 ×
            /// 12 = 2,457,600 for the two FVec3 arrays, plus 102400 × 8 = 819,200 for texture data,
            /// plus 2 × 4 bytes of counts. That is 5,324,808 bytes, copied on every successful lock
            /// call.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct NFDISTORTER_SHAREDMEM
            {
                #region Attributes

                /// <summary>
                /// ByValArray embeds exactly 102400 elements inline, and marshaling fills the whole
                /// array however many entries are in use.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 102400)]
                public API.NFDISTORTER_Vertex[] mesh_Data;
                
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 102400)]
                public API.NFDISTORTER_FVec3[] mesh_GLVertexData;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 102400)]
                public API.NFDISTORTER_FVec2[] mesh_GLTextureData;

				// normals
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 102400)]
                public API.NFDISTORTER_FVec3[] mesh_NormalData;

                /// <summary>
                /// Its length comes from NFDISTORTER_Output_Total, so changing that constant
                /// changes the marshaled size, which must still match the native block.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = API.NFDISTORTER_Output_Total)]
                public Int32[] mesh_TotalVertices;

                #endregion

                #region Duplicate
                /// <summary>
                /// Builds a copy whose arrays are independent of this instance. Array.Clone is
                /// shallow, but the elements are structs, so their values are copied. On a default
                /// instance the arrays are null and the first Clone call throws
                /// NullReferenceException.
                /// </summary>
                public API.NFDISTORTER_SHAREDMEM Duplicate()
                {
                    API.NFDISTORTER_SHAREDMEM result = new API.NFDISTORTER_SHAREDMEM();

                    // SINGLE DIMENTIONAL ARRAYS
					result.mesh_Data = mesh_Data.Clone() as API.NFDISTORTER_Vertex[];
					result.mesh_GLVertexData = mesh_GLVertexData.Clone() as API.NFDISTORTER_FVec3[];
					result.mesh_GLTextureData = mesh_GLTextureData.Clone() as API.NFDISTORTER_FVec2[];
					result.mesh_NormalData = mesh_NormalData.Clone() as API.NFDISTORTER_FVec3[];
					result.mesh_TotalVertices = mesh_TotalVertices.Clone() as Int32[];
                    return result;
                }
                #endregion
            }
            #endregion
            #endregion
            #region API FUNCTIONS

            /// <summary>
            /// Cache for NFMemoryAccessCode. It stays null until a fetch succeeds, so a failed load
            /// is retried on the next call.
            /// </summary>
            private static string _NFMemoryAddress;
			/// <summary>
			/// Separate cache for NFMemoryAccessCodeU. Each getter makes its own native get and
			/// release round trip on first use.
			/// </summary>
			private static string _NFMemoryAddressU;

            /// <summary>
            /// Does not load the library itself; if Constructor has not succeeded, it returns false
            /// without calling native code.
            /// </summary>
            public static bool NFMemoryAccessInit()
            {
                if (IsLoaded() == false)
                {
                    return false;
                }

                // The native result is inverted here: a native false becomes true, and a native
                // true becomes false.
                return (UG_NFMemoryAccessInit() == false);
            }
            
            /// <summary>
            /// Destructor from instance. Made explcit to follow operation from the DLL's.
            /// </summary>	
            public static void NFMemoryAccessClose()
            {
                // Does nothing when unloaded. The library stays open after the native close; only
                // Destructor frees it.
                if (IsLoaded() == false)
                {
                    return;
                }
                                
                UG_NFMemoryAccessClose();
            }

            /// <summary>
            /// Health check
            /// </summary>
            public static bool NFMemoryAccessTestChange()
            {
                // Returns false both when the library is unloaded and when the native call reports
                // false, so a caller cannot tell these apart.
                if (IsLoaded() == false)
                {
                    return false;
                }

                // By default the bool return of these delegates marshals as a 4-byte Win32 BOOL,
                // so any nonzero native value reads as true.
                return UG_NFMemoryAccessTestChange();
            }

            public static bool NFMemoryAccessSetWarping(Boolean warping)
            {

                if (IsLoaded() == false)
                {
                    return false;
                }


                // The native side takes an Int32, so true is passed as 1 and false as 0.
                return UG_NFMemoryAccessSetWarping(warping ? 1 : 0);
            }

            public static bool NFMemoryAccessGetWarping()
            {

                if (IsLoaded() == false)
                {
                    return false;
                }


                // As with the other bool wrappers, an unloaded library and a native false both
                // come back as false.
                return UG_NFMemoryAccessGetWarping();
            }
            /// <summary>
            /// NFMemoryAccessAdquireLock
            /// </summary>
            public static bool NFMemoryAccessAdquireLock(Int32 desiredMeshWith, Int32 desiredMeshHeight, ref NFDISTORTER_SHAREDMEM sharedMem)
            {
                if (IsLoaded() == false)
                {
                    return false;
                }
                // Width and height pass through unchanged as the two Int32 arguments. A zero
                // pointer means the native side handed out no block.
                IntPtr result = UG_NFMemoryAccessAdquireLock(desiredMeshWith, desiredMeshHeight);
                // On failure, sharedMem keeps whatever value the caller passed in.
                if (result == IntPtr.Zero)
                {
                    return false;
                }

                // PtrToStructure copies the native memory into a new managed struct with freshly
                // allocated arrays of 102400 elements each. Native changes made after this line do
                // not show in sharedMem.
                sharedMem = (NFDISTORTER_SHAREDMEM)Marshal.PtrToStructure(result, typeof(NFDISTORTER_SHAREDMEM));

                // This method never calls NFMemoryAccessReleaseLock; that is a separate call.
                return true;
            }

            public static void NFMemoryAccessReleaseLock()
            {
                if (IsLoaded() == false)
                {
                    return;
                }

                // Unlike the lock call, this returns nothing, so a release while unloaded is
                // silently skipped.
                UG_NFMemoryAccessReleaseLock();
            }

            public static String NFMemoryAccessCode()
            {
                #region Call String From DLL
                // The string is fetched once and cached. Unlike the other wrappers, this calls
                // Constructor, so it can load the library on first use.
                if (_NFMemoryAddress == null)
                {
                    if (Constructor() == false)
                    {
                        // Returns an empty string, not null, when loading fails. The cache stays
                        // null, so a later call tries again.
                        return "";
                    }
                    // These glue functions will marhaled to the correct native function from the DLL
                    IntPtr result = UG_NFMemoryAccessCodeGet();

                    // ANSI copy of the native string. It must be taken before the pointer is
                    // handed to UG_NFMemoryAccessCodeRelease, since the pointer is not read
                    // afterwards.
                    _NFMemoryAddress = Marshal.PtrToStringAnsi(result);

                    UG_NFMemoryAccessCodeRelease(result);
                }

                #endregion


                // After the first successful fetch, later calls return this cached value without
                // touching native code, even after Destructor.
                return _NFMemoryAddress;
            }

			public static String NFMemoryAccessCodeU()
			{
				#region Call String From DLL
				// Same lazy load and caching as NFMemoryAccessCode, but with its own cache field.
				if (_NFMemoryAddressU == null)
				{
					if (Constructor() == false)
					{
						// An empty string on load failure, with the cache left null for a retry.
						return "";
					}
					// These glue functions will marhaled to the correct native function from the DLL
					IntPtr result = UG_NFMemoryAccessCodeGet();
					
					// PtrToStringAuto reads the same buffer with the platform default character
					// set, UTF-16 on Windows. The result can therefore differ from the ANSI read
					// in NFMemoryAccessCode.
					_NFMemoryAddressU = Marshal.PtrToStringAuto(result);
					
					// Called only after the managed copy exists, so the pointer is not used after
					// release.
					UG_NFMemoryAccessCodeRelease(result);
				}
				
				#endregion
				
				
				return _NFMemoryAddressU;
			}
            #endregion
        }
        //===============================================================================================
        // Unmanaged Glues (cast of glues into unmanaged delegates)
        //===============================================================================================
        #region Unmanaged_Glues
        /// <summary>
        /// Cast of Glue functions to Unmanaged definition.
        /// 
        /// All the glue function return values from the DLL's are marshalled.
        /// </summary>

        #region UnmanagedGlue_NFMemoryAccessInit
        /// <summary>
        /// UnmanagedGlue_NFMemoryAccessInit
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool UnmanagedGlue_NFMemoryAccessInit();

        /// <summary>
        /// Every glue delegate uses Cdecl. GetDelegateForFunctionPointer cannot verify a signature
        /// against the native export, so each parameter and return type must match it exactly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void UnmanagedGlue_NFMemoryAccessClose();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool UnmanagedGlue_NFMemoryAccessTestChange();

        /// <summary>
        /// Takes an Int32 rather than a bool; NFMemoryAccessSetWarping does the conversion to 0 or
        /// 1.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool UnmanagedGlue_NFMemoryAccessSetWarping(Int32 warping);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool UnmanagedGlue_NFMemoryAccessGetWarping();
        /// <summary>
        /// NFMemoryAccessAdquireLock
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr UnmanagedGlue_NFMemoryAccessAdquireLock(Int32 desiredMeshWithA, Int32 desiredMeshWithB);

        /// <summary>
        /// No return value, so the wrapper has nothing to report.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void UnmanagedGlue_NFMemoryAccessReleaseLock();
        #endregion
        #region UnmanagedGlue_NFMemoryAccessCode
        /// <summary>
        /// The code getters read the pointer this returns and then pass it to the release delegate
        /// below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr UnmanagedGlue_NFMemoryAccessCodeGet();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void UnmanagedGlue_NFMemoryAccessCodeRelease(IntPtr str);
        #endregion
        #endregion
        /// <summary>
        /// Every delegate field stays null until Constructor resolves it. After a failed
        /// resolution, any fields already set in that attempt stay set; they are guarded only by
        /// IsLoaded.
        /// </summary>
        private static UnmanagedGlue_NFMemoryAccessInit UG_NFMemoryAccessInit = null;
        private static UnmanagedGlue_NFMemoryAccessClose UG_NFMemoryAccessClose = null;

        private static UnmanagedGlue_NFMemoryAccessTestChange UG_NFMemoryAccessTestChange = null;
        private static UnmanagedGlue_NFMemoryAccessSetWarping UG_NFMemoryAccessSetWarping = null;
        private static UnmanagedGlue_NFMemoryAccessGetWarping UG_NFMemoryAccessGetWarping = null;
        private static UnmanagedGlue_NFMemoryAccessAdquireLock UG_NFMemoryAccessAdquireLock = null;
        private static UnmanagedGlue_NFMemoryAccessReleaseLock UG_NFMemoryAccessReleaseLock = null;
       
        private static UnmanagedGlue_NFMemoryAccessCodeGet UG_NFMemoryAccessCodeGet = null;
        private static UnmanagedGlue_NFMemoryAccessCodeRelease UG_NFMemoryAccessCodeRelease = null;
        #region Used API
        /// <summary>
        /// True only while a library handle is held. After a successful Constructor, that also
        /// means all nine delegates are set, because a failed resolution calls Destructor.
        /// </summary>
        public static Boolean IsLoaded()
        {
            // Constructor and Destructor are the only code that writes DllHandle.
            return DllHandle != IntPtr.Zero;
        }

        private static string pathToDLLs
        {
            get
            {
                // Root folder "Cobra" under Unity's StreamingAssets; Constructor switches the
                // working directory into the subfolders below it.
                return Path.Combine(UnityEngine.Application.streamingAssetsPath, "Cobra");
            }
        }
        private static string pathToDLLs32
        {
            get
            {
                // Second Windows/Linux attempt; it is tried before pathToDLLs64.
                return Path.Combine(pathToDLLs, "32bits");
            }
        }
        private static string pathToDLLs64
        {
            get
            {
                // Third and last Windows/Linux attempt.
                return Path.Combine(pathToDLLs, "64bits");
            }
        }

        private static string pathToDLLsMac
        {
            get
            {
                // The only fallback folder on macOS.
                return Path.Combine(pathToDLLs, "macos");
            }
        }
        private static bool isMac
        {
            get
            {

                // True for any of the three macOS runtime platforms. Every platform check tests
                // isMac before isLinux, and anything that is neither takes the Windows path.
                return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXDashboardPlayer 
                    || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor 
                    || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer;

            }
        }
        private static bool isLinux
        {
            get
            {
                // Only RuntimePlatform.LinuxPlayer is matched here.
                return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// Each Agnostic_ method picks the macOS, Linux or Windows call using the same
        /// isMac/isLinux tests, so all three stay on one platform's loader.
        /// </summary>
        private static class NativeMethods
        {



            /// <summary>
            /// This is a generic load library glue function, the implementation is based on the platform.
            /// </summary>
            /// <param name="dllToLoad"></param>
            /// <returns>
            /// A TInstance pointer
            /// </returns>
            public static IntPtr Agnostic_LoadLibrary(string dllToLoad)
            {
                if (isMac)
                {
                    // dlopen uses forward-slash paths, so backslashes are converted; the Linux
                    // branch does the same.
                    string macPath = dllToLoad.Replace('\\', '/');
                    
                    // The File.Exists check only logs. The load is attempted either way, and a
                    // relative name is checked against the current working directory.
                    if (File.Exists(macPath))
                        UnityEngine.Debug.Log("DLL EXISTS "+ dllToLoad);
                    else
                        UnityEngine.Debug.Log("DLL DOES NOT EXISTS " + dllToLoad);

                    return NativeMethodsMac.dlopen(macPath, 0x0002);
                }
                else if (isLinux)
                {
                    return NativeMethodsLinux.dlopen(dllToLoad.Replace('\\', '/'), 0x0002);
                }
                else
                {
                    // Like dlopen, LoadLibrary returns zero on failure rather than throwing.
                    // Constructor relies on that zero to move on to the next folder.
                    return NativeMethodsWin.LoadLibrary(dllToLoad);
                }
            }



            /// <summary>
            /// This is a generic get proc address glue function, the implementation is based on the platform.
            /// </summary>
            /// <param name="hModule"></param>
            /// <param name="procedureName"></param>
            /// <returns>
            /// A pointer to a function.
            /// 
            /// In this context a function means a method to be colled from another language
            /// using platform specific load library and glue functions in general.
            /// </returns>
            public static IntPtr Agnostic_GetProcAddress(IntPtr hModule, String procedureName)
            {
                // Returns IntPtr.Zero when the symbol is missing, which Constructor treats as a
                // failed resolution.
                if (isMac)
                {
                    return NativeMethodsMac.dlsym(hModule, procedureName);
                }
                else if (isLinux)
                {
                    return NativeMethodsLinux.dlsym(hModule, procedureName);
                }
                else
                {
                    return NativeMethodsWin.GetProcAddress(hModule, procedureName);
                }
            }

            /// <summary>
            /// This is a generic free library glue function, the implementation is based on the platform.
            /// </summary>
            /// <param name="hModule"></param>
            /// <returns>
            /// True of false.
            /// </returns>
            public static Boolean Agnostic_FreeLibrary(IntPtr hModule)
            {
                if (isMac)
                {
                    // dlclose returns 0 on success, so 0 is mapped to true; Windows FreeLibrary
                    // already returns a bool.
                    return NativeMethodsMac.dlclose(hModule) == 0;
                }
                else if (isLinux)
                {
                    return NativeMethodsLinux.dlclose(hModule) == 0;
                }
                else
                {
                    return NativeMethodsWin.FreeLibrary(hModule);
                }
            }
            internal static class NativeMethodsLinux
            {
                [DllImport("libdl.so", EntryPoint = "dlopen")]
                internal static extern IntPtr dlopen(string dllToLoad, int flags);

                [DllImport("libdl.so", EntryPoint = "dlsym")]
                internal static extern IntPtr dlsym(IntPtr hModule, String procedureName);

                [DllImport("libdl.so", EntryPoint = "dlclose")]
                internal static extern int dlclose(IntPtr hModule);
            }
            internal static class NativeMethodsMac
            {
                /// <summary>
                /// 
                /// </summary>
                /// <param name="dllToLoad"></param>
                /// <returns>
                /// A TInstance pointer
                /// </returns>
                [DllImport("libdl.dylib", EntryPoint = "dlopen")]
                internal static extern IntPtr dlopen([MarshalAs(UnmanagedType.LPStr)] string dllToLoad, int flags);

                /// <summary>
                /// This is a generic get proc address glue function.
                /// </summary>
                /// <param name="hModule"></param>
                /// <param name="procedureName"></param>
                /// <returns>
                /// A pointer to a function.
                /// 
                /// In this context a function means a method to be colled from another language
                /// using platform specific load library and glue functions in general.
                /// </returns>
                [DllImport("libdl.dylib", EntryPoint = "dlsym")]
                internal static extern IntPtr dlsym(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string procedureName);

                /// <summary>
                /// This is a generic free library glue function.
                /// </summary>
                /// <param name="hModule"></param>
                /// <returns>
                /// True of false.
                /// </returns>
                [DllImport("libdl.dylib", EntryPoint = "dlclose")]
                internal static extern int dlclose(IntPtr hModule);
            }

            internal static class NativeMethodsWin
            {
                /// <summary>
                /// Called with a bare file name, so the normal Windows DLL search order applies.
                /// That order includes the current directory, which Constructor changes.
                /// </summary>
                [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
                internal static extern IntPtr LoadLibrary(string dllToLoad);


                /// <summary>
                /// This is a generic get proc address glue function.
                /// </summary>
                /// <param name="hModule"></param>
                /// <param name="procedureName"></param>
                /// <returns>
                /// A pointer to a function.
                /// 
                /// In this context a function means a method to be colled from another language
                /// using platform specific load library and glue functions in general.
                /// </returns>
                [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
                internal static extern IntPtr GetProcAddress(IntPtr hModule, String procedureName);

                /// <summary>
                /// This is a generic free library glue function.
                /// </summary>
                /// <param name="hModule"></param>
                /// <returns>
                /// True of false.
                /// </returns>
                [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
                internal static extern bool FreeLibrary(IntPtr hModule);
            }
        }
        /// <summary>
        /// Constructor from instance. 
        /// </summary>
        /// <returns></returns>
        public static Boolean Constructor()
        {
            // A repeat call after success returns at once without resolving symbols again, so the
            // delegates from the first load are kept.
            if (IsLoaded())
            {
                return true;
            }

            if(isMac)
            {
                // First attempt uses the bare name and is left to the system loader's own search.
                DllHandle = NativeMethods.Agnostic_LoadLibrary(NFDllNameMAC);
                
                if ( IsLoaded() == false)
                {
                    // Fallback: temporarily make the macos subfolder the working directory, retry,
                    // then restore the previous directory.
                    String oldPath = Environment.CurrentDirectory;

                    try
                    {
                        Environment.CurrentDirectory = pathToDLLsMac;
                    }
                    catch
                    {
                        // A missing folder is only logged. The retry below still runs, with the
                        // working directory unchanged.
                        UnityEngine.Debug.LogError("ERROR COBRA INTERFACE DLL NOT INSTALLED INTO STREAMING ASSETS");
                    }

                    
                    UnityEngine.Debug.Log("trying to load " + NFDllNameMAC);
                    DllHandle = NativeMethods.Agnostic_LoadLibrary(NFDllNameMAC);

                    if (!IsLoaded())
                        UnityEngine.Debug.Log("fail loading dll " + NFDllNameMAC);
                    else
                        UnityEngine.Debug.Log("sucess loading dll");
                    
                    // Restored whether or not the load worked, so later relative paths are
                    // unaffected.
                    Environment.CurrentDirectory = oldPath;
                }


                if (IsLoaded() == false)
                {
                    UnityEngine.Debug.LogError("Could not load " + NFDllNameMAC);
                    return false;
                }
            }
            else
            {
                // Windows and Linux share this branch. It makes up to three attempts: the bare
                // name, then the 32bits folder, then the 64bits folder, each running only while
                // DllHandle is zero. For example, if the library exists only under Cobra/64bits,
                // the first two attempts return zero and the third loads it.
                DllHandle = NativeMethods.Agnostic_LoadLibrary(NFDllName);
                
                if ( IsLoaded() == false)
                {
                    String oldPath = Environment.CurrentDirectory;

                    try 
                    {
                        // If this fails, the error is logged and the load below runs from the
                        // unchanged directory.
                        Environment.CurrentDirectory = pathToDLLs32;    
                    }
                    catch(Exception e)
                    {
                        UnityEngine.Debug.LogError("ERROR COBRA INTERFACE DLL NOT INSTALLED INTO STREAMING ASSETS " +e.Message);
                    }
                    

                    DllHandle = NativeMethods.Agnostic_LoadLibrary(NFDllName);
                    
                    // Restores the directory before the 64-bit attempt saves it again, so both
                    // attempts restore the same original path.
                    Environment.CurrentDirectory = oldPath;
                }


                // Reached only when both earlier attempts left DllHandle at zero.
                if (IsLoaded() == false)
                {
                    String oldPath = Environment.CurrentDirectory;
                    try
                    {
                        Environment.CurrentDirectory = pathToDLLs64;
                    }
                    catch
                    {
                        UnityEngine.Debug.LogError("ERROR COBRA INTERFACE DLL NOT INSTALLED INTO STREAMING ASSETS");
                    }
                    // Here a loader exception is caught and logged, leaving DllHandle zero so the
                    // check below reports the failure.
                    try
                    {
                        DllHandle = NativeMethods.Agnostic_LoadLibrary(NFDllName);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("Error in loading dll " + e.Message);
                    }
                    Environment.CurrentDirectory = oldPath;
                }

                if (IsLoaded() == false)
                {
                    // All attempts for this platform have failed; no symbol lookup is made.
                    UnityEngine.Debug.LogError("Could not load " + NFDllName);
                    return false;
                }
            }

            // Each export is looked up only after the previous one resolved, in a fixed order. The
            // chain reaches return true only when all nine are found.
            IntPtr procedurePointer;

            #region NFMemoryAccessInit
            // First use GetProcAddress to obtain the function pointer

            procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessInit");
                    
            if (procedurePointer != IntPtr.Zero)
            {
                
                
                // Wraps the raw pointer in a managed delegate of the matching type. The calling
                // convention comes from the delegate's UnmanagedFunctionPointer attribute.
                UG_NFMemoryAccessInit = (UnmanagedGlue_NFMemoryAccessInit)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessInit));

                procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessClose");
                if (procedurePointer != IntPtr.Zero)
                {
                

                    UG_NFMemoryAccessClose = (UnmanagedGlue_NFMemoryAccessClose)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessClose));
                  
                    #endregion

                    // From here on, the names looked up must match the native export names
                    // exactly, including their spelling.
                    procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessTestChange");
                    
                    if (procedurePointer != IntPtr.Zero)
                    {
                      UG_NFMemoryAccessTestChange = (UnmanagedGlue_NFMemoryAccessTestChange)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessTestChange));
                      
                      
                      procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessSetWarping");
                      
                      if (procedurePointer != IntPtr.Zero)
                      {
                        UG_NFMemoryAccessSetWarping = (UnmanagedGlue_NFMemoryAccessSetWarping)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessSetWarping));
                        
                        procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessGetWarping");

                        if (procedurePointer != IntPtr.Zero)
                        {
                            UG_NFMemoryAccessGetWarping = (UnmanagedGlue_NFMemoryAccessGetWarping)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessGetWarping));

                            #region NFMemoryAccessAdquireLock
                            procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessAdquireLock");
                            if (procedurePointer != IntPtr.Zero)
                            {
                                // The two ints from NFMemoryAccessAdquireLock are passed straight
                                // into this delegate.
                                UG_NFMemoryAccessAdquireLock = (UnmanagedGlue_NFMemoryAccessAdquireLock)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessAdquireLock));
                              
                                procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessReleaseLock");
                                if (procedurePointer != IntPtr.Zero)
                                {
                                  UG_NFMemoryAccessReleaseLock = (UnmanagedGlue_NFMemoryAccessReleaseLock)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessReleaseLock));
                                    #endregion
                                    #region NFMemoryAccessCode
                                    // The code getter and its release are resolved last; the
                                    // library counts as usable only if both exist.
                                    procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessCodeGet");

                                    if (procedurePointer != IntPtr.Zero)
                                    {
                                        UG_NFMemoryAccessCodeGet = (UnmanagedGlue_NFMemoryAccessCodeGet)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessCodeGet));
                                        procedurePointer = NativeMethods.Agnostic_GetProcAddress(DllHandle, "NFMemoryAccessCodeRelease");
                                        if (procedurePointer != IntPtr.Zero)
                                        {
                                            // The last of the nine; reaching this line means every
                                            // delegate field is set.
                                            UG_NFMemoryAccessCodeRelease = (UnmanagedGlue_NFMemoryAccessCodeRelease)Marshal.GetDelegateForFunctionPointer(procedurePointer, typeof(UnmanagedGlue_NFMemoryAccessCodeRelease));


                                            return true;
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }
                      }
                    }
                }
            }
            {
                #region Signal an error
                // Reached whenever any lookup returns zero. The message names NFDllName on every
                // platform.
                UnityEngine.Debug.Log("Wrong " + NFDllName + " Version");
                // Frees the library, so IsLoaded reads false and every wrapper skips its partly
                // bound delegates.
                Destructor();

                #endregion
                // Because the library is freed, a later Constructor call starts the whole load
                // again.
                return false;
            }
        }
        /// <summary>
        /// Destructor from instance.
        /// </summary>
        public static void Destructor()
        {
            // When nothing is loaded, the call does nothing.
            if (IsLoaded() == false)
            {
                return;
            }

            // The result of the free is ignored, and the handle is cleared either way.
            NativeMethods.Agnostic_FreeLibrary(DllHandle);

            // Delegate fields and cached code strings are not cleared. The wrappers skip the
            // delegates because IsLoaded now reads false, while the cached strings are still
            // returned.
            DllHandle = IntPtr.Zero;
        }
        #endregion
    }
}
