using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A hotspot's icon: a quad with a collider and a renderer, as the prefabs have it.</summary>
        private static GameObject Icon(string name)
        {
            var go = SceneBuilder.Template(name);
            go.AddComponent<SphereCollider>();
            var icon = new GameObject("Icon");
            icon.transform.SetParent(go.transform, false);
            icon.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            icon.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            icon.AddComponent<lanroLia_CustomTextureLoader>().textureNames = new string[0];
            return go;
        }

        /// <summary>The label under a hotspot: a TextMesh with its background pane.</summary>
        private static GameObject LabelTemplate()
        {
            var label = SceneBuilder.Template("HotspotText");
            var text = label.AddComponent<TextMesh>();
            var pane = new GameObject("Pane");
            pane.transform.SetParent(label.transform, false);
            pane.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            var bg = label.AddComponent<lanroLia_TextBG>();
            bg.pane = pane.transform;
            bg.textMesh = text;
            return label;
        }

        static partial void MainMenuHotspots(MainMenuContext ctx)
        {
            var label = LabelTemplate();

            var link = Icon("HotSpot");
            link.AddComponent<lanroLia_PanelButton>();
            var linkSpot = link.AddComponent<lanroLia_Hotspot>();
            linkSpot.textPrefab = label;
            link.AddComponent<lanroLia_HotspotEdit>();
            link.GetComponent<lanroLia_PanelButton>().OnExecute = linkSpot;
            ctx.hotspotFactory.HotSpotPrefab = link;

            ctx.b.Fill(ctx.hotspotFactory);

            // TextSize.Instance, which the labels measure with.
            var sizeTool = ctx.b.Make("TextSizeTool", ctx.app);
            ctx.b.Add<TextMesh>(sizeTool);
            ctx.b.Add<lanroLia_TextSizeTool>(sizeTool);
        }
    }
}
