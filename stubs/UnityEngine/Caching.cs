// Stand-in for the engine (UnityEngine): Caching, the engine's cache of downloaded asset bundles.
// Bundles are read from where they are each time here, so the cache holds nothing and clearing it
// always succeeds.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ClearCache() { return true; }
    }
}
