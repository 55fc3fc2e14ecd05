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
        /// removes), its lanroLia_TourManager with two chapters' camera paths (approach, start, end)
        /// and the trail that draws them, and the button at the first chapter's end that teleports to the
        /// second. False when no open bundle holds the scene.
        /// </summary>
        private static bool BundleScene(SceneBuilder b, string name)
        {
            if (!AssetBundle.GetAllLoadedAssetBundles().Any(bundle => bundle.GetAllScenePaths().Any(p => Path.GetFileNameWithoutExtension(p) == name)))
                return false;
            var root = b.Make(name);
            b.Add<lanroLia_Realtime3DParent>(root);
            var tour = b.Make("TourManager", root);
            CameraPathAnimator Chapter(int n, float x)
            {
                var chapter = b.Make("Chapter" + n, tour);
                var path = b.Add<CameraPath>(chapter);
                foreach (var point in new[] { new Vector3(x, 1.6f, -6), new Vector3(x, 1.6f, -3), new Vector3(x, 1.6f, 3) })
                    path.AddPoint(point);
                b.Add<lanroLia_Path>(chapter, p => p.lastOrientation = new Vector3(0, 90, 0));
                return b.Add<CameraPathAnimator>(chapter, a => a.pathSpeed = 2f);
            }
            b.AddWired<lanroLia_TourManager>(tour, t => t.movePaths = new[] { Chapter(0, 0), Chapter(1, 8) });
            // At the first chapter's end, the button that teleports to the second one (near enough only: within 4).
            var next = b.Make("NextChapter", root);
            next.transform.position = new Vector3(0, 1.6f, 5);
            var press = GazeButton(b, next, b.Add<lanroLia_btnChange3DChapter>(next, c => c.goToChapter = 1));
            press.realtime3D = true;
            press.r3DActivationDistance = 4;
            return true;
        }
    }
}
