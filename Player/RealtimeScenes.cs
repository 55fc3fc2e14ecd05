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
        /// second. The scene named Plant stands in for a scanned plant instead: no chapters, but the start
        /// marker (lanroLia_R3DStartPosition) that puts the viewer at its pose, the point cloud (its size
        /// changed by lanroLia_PointCloudSizeChanger on the Vertical2 axis) and the 3D model that
        /// lanroLia_SwitchPointOr3D shows in turn (its switch3DModel button). Every scene has a logo
        /// cube whose logos (the tour's Realtime3DLogos folder) I and U page. False when no open bundle
        /// holds the scene.
        /// </summary>
        private static bool BundleScene(SceneBuilder b, string name)
        {
            if (!AssetBundle.GetAllLoadedAssetBundles().Any(bundle => bundle.GetAllScenePaths().Any(p => Path.GetFileNameWithoutExtension(p) == name)))
                return false;
            var root = b.Make(name);
            b.Add<lanroLia_Realtime3DParent>(root);
            // The logos are read before the cube's changer looks for them.
            b.Add<LANROLIA_LoadAllRealtime3DLogos>(b.Make("Logos", root));
            var cube = b.Make("LogoCube", root);
            var logo = b.Add<MeshRenderer>(cube).sharedMaterial = Mat("Standard");
            b.Add<lanroLia_LogoChanger>(cube, c => c.cubeMaterials = new[] { logo });
            if (name == "Plant")
            {
                var marker = b.Make("StartPosition", b.Make("CameraBase", root));
                marker.transform.position = new Vector3(2, 1.6f, 4);
                b.Add<lanroLia_R3DStartPosition>(marker);
                var cloud = b.Make("PointCloud", root);
                var points = b.Add<MeshRenderer>(cloud).sharedMaterial = Mat("Standard");
                points.SetFloat("_Size", 0.02f);
                b.Add<lanroLia_PointCloudSizeChanger>(cloud, c => c.pointCloudMaterial = points);
                var model = b.Make("Model", root);
                b.Add<lanroLia_SwitchPointOr3D>(root, w => { w.pointCloud = cloud; w.model3D = model; });
                return true;
            }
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
