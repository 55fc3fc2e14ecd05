/*
 * Points a renderer's shared material at one rectangle of its main texture, optionally flipped
 * vertically; every renderer sharing that material changes too.
 */
using System.Diagnostics;
using UnityEngine;

namespace TorleVia.OmnitySDMNamespace
{
    public static class SDMClipMapperExtensions
    {
        public static void ActivateRenderer(Renderer r, bool flipY, Rect rect)
        {
            if (flipY)
            {
                // A negative height with offset 1 - y flips the image vertically. For example,
                // rect (0, 0, 0.5, 1) becomes scale (0.5, -1) with offset (0, 1).
                r.sharedMaterial.mainTextureScale = new Vector2(rect.width, -rect.height);
                r.sharedMaterial.mainTextureOffset = new Vector2(rect.x, 1 - rect.y);
            }
            else
            {
                r.sharedMaterial.mainTextureScale = new Vector2(rect.width, rect.height);
                r.sharedMaterial.mainTextureOffset = new Vector2(rect.x, rect.y);
            }
        }
    }
}
