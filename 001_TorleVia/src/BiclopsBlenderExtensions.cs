/*
 * Draws blend-region geometry with immediate-mode GL and Graphics.DrawMeshNow, but only when the
 * BiclopsBlender driver is not disabled. That check runs once and is cached in a nullable flag for
 * the rest of the run. Vertices are emitted in pairs, and the caller must already have an open
 * GL.Begin block.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorleVia
{
    public static class BiclopsBlenderExtensions
    {
        /// <summary>
        /// Null until first read, after which the driver check is never repeated.
        /// </summary>
        private static bool? _IsRegisteredSuccessful;
        private static bool IsRegisteredSuccessful
        {
            get
            {
                if (!_IsRegisteredSuccessful.HasValue)
                    _IsRegisteredSuccessful = (
                        !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.BiclopsBlender)
                    );
                return _IsRegisteredSuccessful.GetValueOrDefault();
            }
        }



        public static void GLVERTEXFLIP(Vector2 v2)
        {
            // Flips y so that a top-origin coordinate maps to bottom-origin GL space, for example
            // y 0.2 becomes 0.8.
            GL.Vertex(new Vector3(v2.x, 1f - v2.y, 0f));
        }

        /// <summary>
        /// Emits one segment joining each start point to its end point, then the polyline along the
        /// starts, then the one along the ends. XYEnd must be at least as long as XYStart.
        /// </summary>
        public static void DrawBlenderMesh(List<Vector2> XYStart, List<Vector2> XYEnd)
        {
            if (!IsRegisteredSuccessful) return;

            for (int i = 0; i < XYStart.Count; i++)
            {
                GLVERTEXFLIP(XYStart[i]);
                GLVERTEXFLIP(XYEnd[i]);
            }
            for (int i = 1; i < XYStart.Count; i++)
            {

                GLVERTEXFLIP(XYStart[i - 1]);
                GLVERTEXFLIP(XYStart[i]);
            }
            for (int i = 1; i < XYEnd.Count; i++)
            {
                GLVERTEXFLIP(XYEnd[i - 1]);
                GLVERTEXFLIP(XYEnd[i]);
            }
        }

        public static void DrawPatch(Mesh blenderPatch, Vector3 position, Quaternion rotation)
        {
            if (IsRegisteredSuccessful) Graphics.DrawMeshNow(blenderPatch, position, rotation);
        }
    }
}
