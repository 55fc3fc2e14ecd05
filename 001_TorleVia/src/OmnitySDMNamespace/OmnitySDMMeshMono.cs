/*
 * Builds a Unity mesh from an SDM blend mesh file and shows it through this GameObject's
 * MeshFilter and Renderer. Vertex positions come from the file's XY values with z set to 0. The
 * first UV set comes from the file's uv values, and the second is XY scaled into the range 0 to 1.
 * Each vertex color is a gray value taken from its intensity. The Mesh object is created once and
 * reused on later Read calls.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace TorleVia.OmnitySDMNamespace
{
    public class OmnitySDMMeshMono : MonoBehaviour
    {
        public TalsanoSDMNamespace.TalsanoSDMBlendMesh sdmBlendMesh = new TalsanoSDMNamespace.TalsanoSDMBlendMesh();
        public Mesh m;
        public MeshFilter mf;

        public void Read(string file, FinalPassShaderType s, Texture t, Action<Renderer> DisableShadowsAndLightProbes, Action<Mesh> OptimizeMesh)
        {
            // Does nothing unless at least one SDM driver is enabled.
            if (!OmnitySDMExtensions.IsRegisteredSuccessful) return;

            sdmBlendMesh.Read(file);

            Vector3[] vertices = new Vector3[sdmBlendMesh.vertices];
            Vector2[] uv = new Vector2[sdmBlendMesh.vertices];
            Color32[] colors = new Color32[sdmBlendMesh.vertices];
            int[] indicies = new int[sdmBlendMesh.faces * 3];

            Vector2[] uv2 = new Vector2[sdmBlendMesh.vertices];

            // Each axis is divided by its largest value, so the farthest vertex lands on 1. For
            // example, a maximum X of 1920 maps x = 960 to 0.5. The maxX > 0 and maxY > 0 checks
            // skip the division when an axis is entirely zero or negative.
            float maxX = 0, maxY = 0;

            for (int i = 0; i < sdmBlendMesh.vertices; i++)
            {
                vertices[i] = new Vector3((sdmBlendMesh.meshVertices[i].XY.x), (sdmBlendMesh.meshVertices[i].XY.y), (0));
                uv[i] = new Vector2(sdmBlendMesh.meshVertices[i].uv.x, sdmBlendMesh.meshVertices[i].uv.y);
                colors[i] = new Color32((byte)sdmBlendMesh.meshVertices[i].intensity, (byte)sdmBlendMesh.meshVertices[i].intensity, (byte)sdmBlendMesh.meshVertices[i].intensity, (byte)sdmBlendMesh.meshVertices[i].intensity);
                uv2[i] = new Vector2(sdmBlendMesh.meshVertices[i].XY.x, sdmBlendMesh.meshVertices[i].XY.y);
                maxX = Mathf.Max(maxX, uv2[i].x);
                maxY = Mathf.Max(maxY, uv2[i].y);
            }

            for (int i = 0; i < sdmBlendMesh.vertices; i++)
            {
                if (maxX > 0)
                    uv2[i].x /= maxX;
                if (maxY > 0)
                    uv2[i].y /= maxY;
            }

            for (int i = 0; i < sdmBlendMesh.faces; i++)
            {
                int v0 = sdmBlendMesh.meshFaces[i].indicies0;
                int v1 = sdmBlendMesh.meshFaces[i].indicies1;
                int v2 = sdmBlendMesh.meshFaces[i].indicies2;

                indicies[i * 3] = v0;
                indicies[i * 3 + 1] = v1;
                indicies[i * 3 + 2] = v2;
            }

            if (m == null)
            {
                m = new Mesh();
            }

            mf = gameObject.GetComponent<MeshFilter>();
            if (mf == null)
            {
                mf = gameObject.AddComponent<MeshFilter>();
            }

            var mr = gameObject.GetComponent<Renderer>();
            // The material, texture and shadow settings are applied only when the renderer is
            // newly added; an existing renderer keeps its material, and s and t are then ignored.
            if (mr == null)
            {
                mr = gameObject.AddComponent<MeshRenderer>();
                mr.sharedMaterial = FinalPassSetup.ApplySettings(s);
                mr.sharedMaterial.mainTexture = t;
                DisableShadowsAndLightProbes.Invoke(mr);
            }

            // The vertex count is capped at 65000, below the 65535 limit of 16-bit mesh indices.
            // Any index past the cap is clamped to the last kept vertex, 64999.
            if (vertices.Length > 65000)
            {
                Debug.LogWarning("Warning vertices.Length  > 65000 verticies.  The SDM needs to be set to produce less. Currently " + vertices.Length + " truncating");

                Array.Resize(ref vertices, 65000);
                Array.Resize(ref uv, 65000);
                Array.Resize(ref uv2, 65000);
                Array.Resize(ref colors, 65000);

                for (int i = 0; i < indicies.Length; i++)
                {
                    if (indicies[i] >= 65000)
                    {
                        indicies[i] = 65000 - 1;
                    }
                }
            }

            // Clearing first keeps Unity from checking the new vertex array against the previous
            // triangles, which could point past its end.
            m.Clear();
            m.vertices = vertices;
            m.triangles = indicies;
            m.uv = uv;
            m.uv2 = uv2;
            m.colors32 = colors;

            m.RecalculateNormals();

            // Normals are computed before the optimize callback runs, and the mesh is assigned to
            // the filter only after both steps.
            OptimizeMesh(m);

            mf.sharedMesh = m;

            return;
        }
    }
}
