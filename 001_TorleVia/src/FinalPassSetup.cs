/*
 * Turns a final-pass mode into a shader from a Unity asset bundle, builds a new Material from it
 * and, when a renderer is given, puts that material on the renderer. Init must finish first: it
 * picks a resource by Unity version, decrypts its bytes with Rijndael and passes them to
 * OMNI_IMPORT.funcProcessAB, which fills in the bundle. Until loadingPhase reaches 2, every lookup
 * returns false or null. Each lookup loads all of the bundle's shaders through logs2 and uses the
 * first one whose name matches exactly.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using TorleVia.OmnitySDMNamespace;

namespace TorleVia
{
	public static class FinalPassSetup
	{
		public static bool useShaderSource = false;
		
		public static Func<AssetBundle, UnityEngine.Object[]> getLog3 = null;
		/// <summary>
		/// Finds the bundle's load-everything method by reflection, trying LoadAllAssets before
		/// LoadAll and matching on the MethodInfo.ToString() signature text. If neither method
		/// exists, it logs and filters the empty array, so callers get an empty Shader array rather
		/// than null.
		/// </summary>
		public static Func<AssetBundle, Shader[]> logs2 = new Func< AssetBundle, Shader[]>((AssetBundle assetBundle) =>
		{
			var functionOptional = GetFunction<AssetBundle>("UnityEngine.Object[] LoadAllAssets()");
			var functionNeeded = GetFunction<AssetBundle>("UnityEngine.Object[] LoadAll()");
			var test = new UnityEngine.Object[]{};
			if(functionOptional != null){
				test = functionOptional.Invoke(assetBundle, new object[]{}) as UnityEngine.Object[];
			}
			else if(functionNeeded != null){
				test = functionNeeded.Invoke(assetBundle, new object[]{}) as UnityEngine.Object[];
			}else{
				Debug.Log("Could not connect AssetBundleFunctions via reflection");
			}
			return ConvertGenericArrayToType<Shader>(test);
		});
		
		//Apply Settings----------------------------
		//this function if provided with a render will try and set it
		public static bool ApplySettings(FinalPassShaderType finalPassShaderType, Renderer r)
		{
			// Each case names a bundle shader and hands off to the string overload. Cobra modes
			// first need ActivationCobra.Registered(); otherwise they spawn the fatal error and
			// report false.
			switch(finalPassShaderType){
				case FinalPassShaderType.TalsanoDefault:
					return ApplySettings("Mitebex/Omnity/FinalPass4", r);
				case FinalPassShaderType.Talsano4Channel:
					return ApplySettings("Mitebex/Omnity/FinalPass4", r);
				case FinalPassShaderType.Talsano4ChannelAlpha:
					return ApplySettings("Mitebex/Omnity/FinalPass4Alpha", r);
				case FinalPassShaderType.Talsano6Channel:
					return ApplySettings("Mitebex/Omnity/FinalPass6", r);
				case FinalPassShaderType.TalsanoPosterWarp:
					return ApplySettings("Mitebex/Omnity/FinalPassShaderPosterWarp", r);
				case FinalPassShaderType.Cobra_TrueDimensionOff:
					if(ActivationCobra.Registered()){
						return ApplySettings("Mitebex/Omnity/Cobra/Perspective", r);
					}else{
						FatalErrorExtension.Spawn(ActivationCobra.errorMessage);
						return false;}
				case FinalPassShaderType.Cobra_TrueDimensionOffFlat:
					if(ActivationCobra.Registered()){
						return ApplySettings("Mitebex/Omnity/Cobra/Flat", r);
					}else{
						FatalErrorExtension.Spawn(ActivationCobra.errorMessage);
						return false;}
				case FinalPassShaderType.Cobra_TrueDimensionOn:
					// Cobra_TrueDimensionOn uses the same Equirectangular3 shader as the
					// Equirectangular3 case.
					if(ActivationCobra.Registered()){
						return ApplySettings("Mitebex/Omnity/Equirectangular3", r);
					}else{
						FatalErrorExtension.Spawn(ActivationCobra.errorMessage);
						return false;}
				case FinalPassShaderType.Talsano6ChannelWarpPreview:
					return ApplySettings("Mitebex/Omnity/Omnity6ChannelWarpPreview", r);
				case FinalPassShaderType.Talsano6ChannelWarpPreviewUniformity:
					return ApplySettings("Mitebex/Omnity/Omnity6ChannelWarpPreviewUniformity", r);
				case FinalPassShaderType.Equirectangular3:
					return ApplySettings("Mitebex/Omnity/Equirectangular3", r);
				case FinalPassShaderType.Equirectangular6:
					return ApplySettings("Mitebex/Omnity/Equirectangular6", r);
				case FinalPassShaderType.LineShader:
					return ApplySettings("Mitebex/Other/Lines/ColoredBlended", r);
				// Custom modes are rejected here with an error and false; no shader is looked up.
				case FinalPassShaderType.Custom:
					Debug.LogError("ConnectFinalPassShader " +finalPassShaderType+" should not call FinalPassSetup");
					return false;
				case FinalPassShaderType.Custom_ApplicationLoaded:
					Debug.LogError("ConnectFinalPassShader " +finalPassShaderType+" should not call FinalPassSetup");
					return false;
				//extension
				
				
				case FinalPassShaderType.Equirectangular:
					// These modes go through the material overload, and the material it builds is
					// put on the renderer.
					return ApplyMaterial(ApplySettings(finalPassShaderType), r);
				// The && short-circuits, so when the driver is disabled no material is built and
				// none has to be destroyed.
				case FinalPassShaderType.OmniEdgeBlendShaderAdd:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.EdgeBlender)) && ApplyMaterial(ApplySettings(finalPassShaderType), r);
				case FinalPassShaderType.OmniEdgeBlendShaderMultiply:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.EdgeBlender)) && ApplyMaterial(ApplySettings(finalPassShaderType), r);
				case FinalPassShaderType.OmniEdgeBlendShaderSubtract:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.EdgeBlender)) && ApplyMaterial(ApplySettings(finalPassShaderType), r);
				case FinalPassShaderType.ViosoShader:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.OmniVioso)) && ApplyMaterial(ApplySettings(finalPassShaderType), r);
				case FinalPassShaderType.ViosoShaderFlat:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.OmniVioso)) && ApplyMaterial(ApplySettings(finalPassShaderType), r);
				case FinalPassShaderType.EdgeBlendVertexColor:
					return OmnitySDMExtensions.IsRegisteredSuccessful && ApplyMaterial(ApplySettings(finalPassShaderType), r);
				case FinalPassShaderType.EdgeBlendVertexColorPerspective:
					return OmnitySDMExtensions.IsRegisteredSuccessful && ApplyMaterial(ApplySettings(finalPassShaderType), r);
				// Any enum value without a case logs its name and fails.
				default:
					Debug.LogError("Could not find " +finalPassShaderType);
					return false;
			}
		}
		//use this if you dont need to get a render, ie fboxtoequi
		public static Material ApplySettings(FinalPassShaderType finalPassShaderType)
		{
			// Uses the same mapping as the renderer overload but returns a new Material that the
			// caller owns. It returns null when a gate fails, the shader is missing or the bundle
			// is not loaded yet.
			switch(finalPassShaderType){
				case FinalPassShaderType.TalsanoDefault:
					return ApplySettings("Mitebex/Omnity/FinalPass4");
				case FinalPassShaderType.Talsano4Channel:
					return ApplySettings("Mitebex/Omnity/FinalPass4");
				case FinalPassShaderType.Talsano4ChannelAlpha:
					return ApplySettings("Mitebex/Omnity/FinalPass4Alpha");
				case FinalPassShaderType.Talsano6Channel:
					return ApplySettings("Mitebex/Omnity/FinalPass6");
				case FinalPassShaderType.TalsanoPosterWarp:
					return ApplySettings("Mitebex/Omnity/FinalPassShaderPosterWarp");
				case FinalPassShaderType.Cobra_TrueDimensionOff:
					if(ActivationCobra.Registered()){
						return ApplySettings("Mitebex/Omnity/Cobra/Perspective");
					}else{
						FatalErrorExtension.Spawn(ActivationCobra.errorMessage);
						return null;}
				case FinalPassShaderType.Cobra_TrueDimensionOffFlat:
					if(ActivationCobra.Registered()){
						return ApplySettings("Mitebex/Omnity/Cobra/Flat");
					}else{
						FatalErrorExtension.Spawn(ActivationCobra.errorMessage);
						return null;}
				case FinalPassShaderType.Cobra_TrueDimensionOn:
					if(ActivationCobra.Registered()){
						return ApplySettings("Mitebex/Omnity/Equirectangular3");
					}else{
						FatalErrorExtension.Spawn(ActivationCobra.errorMessage);
						return null;}
				case FinalPassShaderType.Talsano6ChannelWarpPreview:
					return ApplySettings("Mitebex/Omnity/Omnity6ChannelWarpPreview");
				case FinalPassShaderType.Talsano6ChannelWarpPreviewUniformity:
					return ApplySettings("Mitebex/Omnity/Omnity6ChannelWarpPreviewUniformity");
				case FinalPassShaderType.Equirectangular3:
					return ApplySettings("Mitebex/Omnity/Equirectangular3");
				case FinalPassShaderType.Equirectangular6:
					return ApplySettings("Mitebex/Omnity/Equirectangular6");
				case FinalPassShaderType.LineShader:
					return ApplySettings("Mitebex/Other/Lines/ColoredBlended");
				case FinalPassShaderType.Custom:
					Debug.LogError("ConnectFinalPassShader " +finalPassShaderType+" should not call FinalPassSetup");
					return null;
				case FinalPassShaderType.Custom_ApplicationLoaded:
					Debug.LogError("ConnectFinalPassShader " +finalPassShaderType+" should not call FinalPassSetup");
					return null;

				//extension
				case FinalPassShaderType.Equirectangular:
					return ApplySettings("Mitebex/Omnity/Equirectangular/Source");
				case FinalPassShaderType.OmniEdgeBlendShaderAdd:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.EdgeBlender)) ? ApplySettings("Mitebex/EdgeBlendShaderAdd") : null;
				case FinalPassShaderType.OmniEdgeBlendShaderMultiply:
					// Unlike the other blend modes, Multiply is built when either EdgeBlender or
					// BiclopsBlender is enabled.
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.EdgeBlender) ||!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.BiclopsBlender)) ? ApplySettings("Mitebex/EdgeBlendShaderMultiply") : null;
				case FinalPassShaderType.OmniEdgeBlendShaderSubtract:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.EdgeBlender)) ? ApplySettings("Mitebex/EdgeBlendShaderSubtract") : null;
				case FinalPassShaderType.ViosoShader:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.OmniVioso)) ? ApplySettings("Mitebex/ViosoShader") : null;
				case FinalPassShaderType.ViosoShaderFlat:
					return (!OmniDrivers.DisabledDrivers(OmnityPluginsIDs.OmniVioso)) ? ApplySettings("Mitebex/ViosoShaderFlat") : null;
				case FinalPassShaderType.EdgeBlendVertexColor:
					return OmnitySDMExtensions.IsRegisteredSuccessful ? ApplySettings("Mitebex/EdgeBlendVertexColor") : null;
				case FinalPassShaderType.EdgeBlendVertexColorPerspective:
					return OmnitySDMExtensions.IsRegisteredSuccessful ? ApplySettings("Mitebex/EdgeBlendVertexColorPerspective") : null;
				default:
					Debug.LogError("Could not find " +finalPassShaderType);
					return null;	
			}
		}
		//Helpers------------------------
		static byte[] GetBytes () {
			// Chooses the resource name from the Unity version prefix, in order. For example,
			// "4.3.4" hits the first test and gets mono2net43 before the broader "4" test. "5.4.2"
			// gets mono2net54. "2017.1" matches none of the prefixes, because "2." needs a dot
			// after the 2, so it falls to mono2net56.
			string abPath = "";
			if(Application.unityVersion.StartsWith("4.3")){ abPath = "mono2net43"; 
			}else if(Application.unityVersion.StartsWith("4") || Application.unityVersion.StartsWith("3") || Application.unityVersion.StartsWith("2.")){ abPath = "mono2net4";
			}else if(Application.unityVersion.StartsWith("5.0") ||Application.unityVersion.StartsWith("5.1") || Application.unityVersion.StartsWith("5.2")){ abPath = "mono2net5";
			}else if(Application.unityVersion.StartsWith("5.3")){ abPath = "mono2net53";
			}else if(Application.unityVersion.StartsWith("5.4")){ abPath = "mono2net54";
			}else if(Application.unityVersion.StartsWith("5.5")){ abPath = "mono2net55";
			}else if(Application.unityVersion.StartsWith("5.6")){ abPath = "mono2net56";
			}else{ abPath = "mono2net56";}
			// The bundle is stored as a TextAsset so that its raw bytes can be read.
			var myLoadedAssetBundle = Resources.Load(abPath, typeof(TextAsset)) as TextAsset;
			return myLoadedAssetBundle.bytes;
		}
		
		
		private static AssetBundle ab = null;
		/// <summary>
		/// 0 means not started, 1 means loading and 2 means ab has been set; isDoneLoading is true
		/// only at 2.
		/// </summary>
		private static int loadingPhase = 0;
		
		public static bool isDoneLoading{
			get{
				if(2 == loadingPhase){
					return true;
				}else{
					return false;
				}
			}
		}
		
		/// <summary>
		/// Coroutine that does its work only on the first call, because it sets phase 1 before
		/// loading. A later call ends at once, even while loading is still running, so callers poll
		/// isDoneLoading instead of relying on their own Init.
		/// </summary>
		public static IEnumerator Init(){
			
			if(loadingPhase == 0){
				
				loadingPhase = 1;
				
				
				
				var bytes = GetBytes();
				// The false argument selects decryption.
				var bytesDecripted = Crypt(bytes, false);
				
				var ABHold = new ABHold();
				
				if(OMNI_IMPORT.funcProcessAB == null){
					throw new Exception("OMNI_IMPORT.funcProcessAB function pointer not set yet");
				}else{
					// Waits on whatever the processor yields; it fills ABHold.ab, which is read
					// only after the wait ends.
					yield return OMNI_IMPORT.funcProcessAB.Invoke(bytesDecripted, ABHold);
				}
				ab = ABHold.ab;
				loadingPhase = 2;
				
				
				
			}
			
		}
		/// <summary>
		/// Destroys the renderer's current shared material before replacing it with a fresh one;
		/// Unity defers Destroy to the end of the frame.
		/// </summary>
		private static void UpdateLog(Renderer go, Shader s){
			UnityEngine.Object.Destroy(go.sharedMaterial);
			go.sharedMaterial = new Material(s);
		}
		private static Material UpdateLog(Shader s){
			return new Material(s);
		}
		/// <summary>
		/// Takes ownership of m. A null material fails at once. With a null renderer, m is
		/// destroyed so the material built by the caller is not left behind. Otherwise it replaces
		/// and destroys the old shared material.
		/// </summary>
		private static bool ApplyMaterial(Material m, Renderer go){
			if(m == null){
				return false;
			}
			if(go == null){
				UnityEngine.Object.Destroy(m);
				return false;
			}
			UnityEngine.Object.Destroy(go.sharedMaterial);
			go.sharedMaterial = m;
			return true;
		}
		// -----------------------------------------
		private static bool ApplySettings(string n, Renderer g){
			// Needs the load to be finished, a renderer and the bundle; if any is missing it
			// returns false without logging. Every call reloads the whole shader list.
			if(2 == loadingPhase && g != null && ab != null){
				var assets = logs2(ab);
				
				foreach(Shader shader in assets){
					if(shader.name == n){
						UpdateLog(g, shader);
						return true;
					}
				}
				
				Debug.Log("Could not find " +n);
			}
			return false;
		}
		
		
		/// <summary>
		/// Compares the full ToString() text, return type included, and takes the first public
		/// method that matches, or null.
		/// </summary>
		private static MethodInfo GetFunction<T>(string name ){
			foreach(MethodInfo m in typeof(T).GetMethods()){
				if(m.ToString() == name){
					return m;
				}	
			}
			return null;
		}
		
		/// <summary>
		/// Keeps only objects whose runtime type is exactly T, so subclasses of T are left out.
		/// </summary>
		static T[] ConvertGenericArrayToType<T>(UnityEngine.Object[] a) where T : UnityEngine.Object {
			List<T> p = new List<T>();
			foreach(UnityEngine.Object o in a){
				if(o.GetType() == typeof(T)){
					var temp = (T)o;
					p.Add(temp);
				}
			}
			return p.ToArray();
		}
		
		/// <summary>
		/// Same search as the renderer overload, but the new Material is returned for the caller to
		/// own.
		/// </summary>
		private static Material ApplySettings(string n){
			if(2 == loadingPhase && ab != null){
				var assets = logs2(ab);
				foreach(Shader shader in assets){
					if(shader.name == n){
						return UpdateLog(shader);
					}
				}
				Debug.Log("Could not find " +n);
			}
			return null;
		}
		//Crypt----------------------------
		
		private static byte[] Crypt(byte[] input, bool encrypt){
			byte[] CIPHER_KEY = new byte[] {	0x00, 0x00, 0x00, 0x00, // 32 byte placeholder
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00 };
			byte[] IV = new byte[] {	0x00, 0x00, 0x00, 0x00, // 16 byte placeholder
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00 };
			MemoryStream ms = new MemoryStream();
			RijndaelManaged algorithm = new RijndaelManaged();
			ICryptoTransform algorithmProvider = encrypt? algorithm.CreateEncryptor(CIPHER_KEY, IV) : algorithm.CreateDecryptor(CIPHER_KEY, IV);
			
			CryptoStream cs = new CryptoStream(ms, algorithmProvider, CryptoStreamMode.Write);
			
			cs.Write(input, 0, input.Length);
			// Close flushes the final padded block; reading ms before this would lose the last
			// block.
			cs.Close();
			return ms.ToArray();
		}
	}
}
