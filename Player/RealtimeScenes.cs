using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The scene of a realtime-3D location, which loads while an open asset bundle holds a scene of
        /// that name: the location's parent (lanroLia_Realtime3DParent, which the next location change
        /// removes) and its lanroLia_TourManager with one chapter's camera path (approach, start, end)
        /// and the trail that draws it. False when no open bundle holds the scene.
        /// </summary>
        private static bool BundleScene(SceneBuilder b, string name)
        {
            if (!AssetBundle.GetAllLoadedAssetBundles().Any(bundle => bundle.GetAllScenePaths().Any(p => Path.GetFileNameWithoutExtension(p) == name)))
                return false;
            var root = b.Make(name);
            b.Add<lanroLia_Realtime3DParent>(root);
            var tour = b.Make("TourManager", root);
            var chapter = b.Make("Chapter0", tour);
            var path = b.Add<CameraPath>(chapter);
            foreach (var point in new[] { new Vector3(0, 1.6f, -6), new Vector3(0, 1.6f, -3), new Vector3(0, 1.6f, 3) })
                path.AddPoint(point);
            var animator = b.Add<CameraPathAnimator>(chapter, a => a.pathSpeed = 2f);
            b.Add<lanroLia_Path>(chapter, p => p.lastOrientation = new Vector3(0, 90, 0));
            b.AddWired<lanroLia_TourManager>(tour, t => t.movePaths = new[] { animator });
            return true;
        }
    }
}
