// Stand-in for UMP's native render plugin (the UniversalMediaPlayer library): a renderer, so no
// GPU. It keeps one slot per player; on the render event that GL.IssuePluginEvent hands on, it
// copies the player's decoded RV32 frame into the registered Texture2D's pixels.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace UMPNative
{
    public static class RenderPlugin
    {
        private class Slot
        {
            public Texture2D texture;
            public int width;
            public int height;
            public IntPtr pixels;
            public bool flip;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RenderEventFunc(int eventID);

        private static readonly Dictionary<int, Slot> slots = new Dictionary<int, Slot>();
        private static readonly RenderEventFunc renderEvent = OnRenderEvent;
        private static readonly IntPtr renderEventPtr = Marshal.GetFunctionPointerForDelegate(renderEvent);
        private static int nextIndex = 1;

        static RenderPlugin()
        {
            GL.pluginEventIssued += (callback, eventID) => { if (callback == renderEventPtr) OnRenderEvent(eventID); };
        }

        /// <summary>Reserves a slot for one player; its index is the render event's id.</summary>
        public static int Init()
        {
            lock (slots)
            {
                int index = nextIndex++;
                slots[index] = new Slot { flip = true };
                return index;
            }
        }

        /// <summary>Registers the texture (by its native pointer) and the frame buffer of a slot.</summary>
        public static void SetTexture(int index, IntPtr texture, int width, int height, IntPtr pixels)
        {
            lock (slots)
            {
                Slot slot = Get(index);
                slot.texture = Texture.FromNativeTexturePtr(texture) as Texture2D;
                slot.width = width;
                slot.height = height;
                slot.pixels = pixels;
            }
        }

        /// <summary>With flip set, the frame's top row becomes the texture's top row (textures count rows from the bottom).</summary>
        public static void SetTextureVerticalFlip(int index, IntPtr texture, bool flip)
        {
            lock (slots) Get(index).flip = flip;
        }

        public static IntPtr GetRenderEventFunc() { return renderEventPtr; }

        private static Slot Get(int index)
        {
            Slot slot;
            if (!slots.TryGetValue(index, out slot)) slots[index] = slot = new Slot { flip = true };
            return slot;
        }

        private static void OnRenderEvent(int eventID)
        {
            Slot slot;
            lock (slots)
                if (!slots.TryGetValue(eventID, out slot)) return;
            if (slot.texture == null || slot.pixels == IntPtr.Zero || slot.width <= 0 || slot.height <= 0) return;
            int stride = slot.width * 4;
            var frame = new byte[stride * slot.height];
            var data = new byte[frame.Length];
            Marshal.Copy(slot.pixels, frame, 0, frame.Length);
            for (int y = 0; y < slot.height; y++)
                Buffer.BlockCopy(frame, (slot.flip ? slot.height - 1 - y : y) * stride, data, y * stride, stride);
            // RV32 is B, G, R and a padding byte; the texture gets it as BGRA, fully opaque.
            for (int i = 3; i < data.Length; i += 4) data[i] = 255;
            slot.texture.LoadRawTextureData(data);
            slot.texture.Apply();
        }
    }
}
