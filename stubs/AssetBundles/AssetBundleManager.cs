// Stand-in for the engine's AssetBundles manager sample (AssetBundles.AssetBundleManager,
// AssetBundleLoadOperation, Utility): bundles are read from <source>/<platform>/ through the
// engine's AssetBundle (which reads the plain bundle files of the stand-in); a level is loaded
// through the scene manager once its bundle is open. Operations are coroutines' yield values.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>The folder name of the running platform's bundles.</summary>
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android: return "Android";
                case RuntimePlatform.IPhonePlayer: return "iOS";
                case RuntimePlatform.WebGLPlayer: return "WebGL";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor: return "OSX";
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor: return "Linux";
                default: return "Windows";
            }
        }
    }

    /// <summary>A load that a coroutine waits on: it runs until IsDone.</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public abstract bool IsDone();
        /// <summary>Why the load failed; null when it didn't.</summary>
        public string error { get; protected set; }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        public AssetBundleLoadManifestOperation(AssetBundle manifestBundle, string error)
        {
            this.manifestBundle = manifestBundle;
            this.error = error;
        }

        public AssetBundle manifestBundle { get; private set; }
        public override bool IsDone() { return true; }
    }

    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        private readonly AsyncOperation request;

        public AssetBundleLoadLevelOperation(AsyncOperation request, string error)
        {
            this.request = request;
            this.error = error;
        }

        public override bool IsDone() { return request == null || request.isDone; }
    }

    public static class AssetBundleManager
    {
        private static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

        /// <summary>Where the bundles of the running platform are: the source address plus the platform's folder.</summary>
        public static string BaseDownloadingURL { get; set; } = "";
        public static AssetBundle AssetBundleManifestObject { get; private set; }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (!absolutePath.EndsWith("/")) absolutePath += "/";
            BaseDownloadingURL = absolutePath + Utility.GetPlatformName() + "/";
        }

        private static AssetBundle Load(string assetBundleName, out string error)
        {
            error = null;
            AssetBundle bundle;
            if (loaded.TryGetValue(assetBundleName, out bundle) && bundle != null) return bundle;
            string url = BaseDownloadingURL + assetBundleName;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            bundle = File.Exists(path) ? AssetBundle.LoadFromFile(path) : null;
            if (bundle == null)
            {
                error = "Failed downloading bundle " + assetBundleName + " from " + url;
                Debug.LogError(error);
                return null;
            }
            loaded[assetBundleName] = bundle;
            return bundle;
        }

        /// <summary>Loads the manifest bundle, which is named after the platform.</summary>
        public static AssetBundleLoadManifestOperation Initialize() { return Initialize(Utility.GetPlatformName()); }

        public static AssetBundleLoadManifestOperation Initialize(string manifestAssetBundleName)
        {
            string error;
            AssetBundle bundle = Load(manifestAssetBundleName, out error);
            AssetBundleManifestObject = bundle;
            return new AssetBundleLoadManifestOperation(bundle, error);
        }

        /// <summary>Opens the level's bundle, then loads the level.</summary>
        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            string error;
            if (Load(assetBundleName, out error) == null) return new AssetBundleLoadLevelOperation(null, error);
            AsyncOperation request = SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            return new AssetBundleLoadLevelOperation(request, null);
        }
    }
}
