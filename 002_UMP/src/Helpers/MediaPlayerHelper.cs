using System;
using UMPNative;
using UnityEngine;

namespace UMP.Helpers
{
    /// <summary>
    /// Bridges the players and the native render plugin: plugin slots, the video texture and the
    /// objects that show it.
    /// </summary>
    public class MediaPlayerHelper
    {
        private static MediaPlayerHelper _instance;

        public static MediaPlayerHelper Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MediaPlayerHelper();
                return _instance;
            }
        }

        /// <summary>
        /// Creates the texture that the plugin writes frames into: BGRA, the byte order of RV32,
        /// without mipmaps, clamped so the edges don't bleed.
        /// </summary>
        public static Texture2D GenMediaPlayerTexture(int width, int height)
        {
            var texture = new Texture2D(width, height, TextureFormat.BGRA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            return texture;
        }

        /// <summary>
        /// Puts the texture on the main material of every object that has a renderer; null clears it.
        /// </summary>
        public static void ApplyTextureToRenderingObjects(Texture2D texture, GameObject[] renderingObjects)
        {
            if (renderingObjects == null)
                return;

            foreach (var obj in renderingObjects)
            {
                if (obj == null)
                    continue;

                var renderer = obj.GetComponent<Renderer>();
                if (renderer != null && renderer.material != null)
                    renderer.material.mainTexture = texture;
            }
        }

        /// <summary>
        /// Reserves a plugin slot; the index identifies the player in every later plugin call.
        /// </summary>
        public int InitNativeEx()
        {
            return RenderPlugin.Init();
        }

        /// <summary>
        /// Registers the texture and the frame buffer that the plugin copies from on each render event.
        /// </summary>
        public void AddTextureFromUnityEx(int index, IntPtr texture, int width, int height, IntPtr pixels)
        {
            RenderPlugin.SetTexture(index, texture, width, height, pixels);
        }

        /// <summary>
        /// A zero texture pointer means the texture already registered for the slot.
        /// </summary>
        public void SetTextureVerticalFlipStateEx(int index, IntPtr texture, bool flip)
        {
            RenderPlugin.SetTextureVerticalFlip(index, texture, flip);
        }

        /// <summary>
        /// The plugin's render callback, for GL.IssuePluginEvent with the slot index as event id.
        /// </summary>
        public IntPtr GetRenderEventFuncEx()
        {
            return RenderPlugin.GetRenderEventFunc();
        }
    }
}
