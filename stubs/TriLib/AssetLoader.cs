// Stand-in for TriLib (TriLib.AssetLoader, AssetLoaderOptions): loads a 3D model file into a tree of
// GameObjects. The native importer (Assimp) isn't here; Wavefront OBJ files are read for real (one
// child per object or group with its mesh, a MeshRenderer with a Standard material); any other
// format throws, as the importer does on a file that it can't read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace TriLib
{
    public class AssetLoaderOptions : UnityEngine.Object
    {
        public bool AutoPlayAnimations;

        public static AssetLoaderOptions CreateInstance() { return new AssetLoaderOptions(); }
    }

    public class AssetLoader : IDisposable
    {
        public void Dispose() { }

        /// <summary>The model's root object, under wrapperGameObject when one is given.</summary>
        public GameObject LoadFromFile(string filename, AssetLoaderOptions options = null, GameObject wrapperGameObject = null)
        {
            if (!File.Exists(filename)) throw new FileNotFoundException("TriLib: file not found", filename);
            string ext = Path.GetExtension(filename).ToLowerInvariant();
            if (ext != ".obj") throw new Exception("TriLib: the importer for '" + ext + "' files isn't available here: " + filename);
            GameObject root = ReadObj(filename);
            if (wrapperGameObject != null) root.transform.SetParent(wrapperGameObject.transform, false);
            return root;
        }

        private class Part
        {
            public string name;
            public readonly List<int[]> faces = new List<int[]>();   // per corner: v, vt, vn (1-based, 0 = none)
        }

        private static GameObject ReadObj(string filename)
        {
            var positions = new List<Vector3>();
            var uvs = new List<Vector2>();
            var normals = new List<Vector3>();
            var parts = new List<Part>();
            Part current = null;
            foreach (string raw in File.ReadAllLines(filename))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                string[] t = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                switch (t[0])
                {
                    case "v": positions.Add(new Vector3(-F(t[1]), F(t[2]), F(t[3]))); break;
                    case "vt": uvs.Add(new Vector2(F(t[1]), t.Length > 2 ? F(t[2]) : 0f)); break;
                    case "vn": normals.Add(new Vector3(-F(t[1]), F(t[2]), F(t[3]))); break;
                    case "o":
                    case "g":
                        current = new Part { name = t.Length > 1 ? string.Join(" ", t, 1, t.Length - 1) : "default" };
                        parts.Add(current);
                        break;
                    case "f":
                        if (current == null) { current = new Part { name = "default" }; parts.Add(current); }
                        var corners = new List<int[]>();
                        for (int i = 1; i < t.Length; i++)
                        {
                            string[] idx = t[i].Split('/');
                            corners.Add(new[] { Index(idx, 0, positions.Count), Index(idx, 1, uvs.Count), Index(idx, 2, normals.Count) });
                        }
                        // A polygon becomes a fan of triangles, wound for the engine's left-handed space.
                        for (int i = 1; i + 1 < corners.Count; i++)
                        {
                            current.faces.Add(corners[0]);
                            current.faces.Add(corners[i + 1]);
                            current.faces.Add(corners[i]);
                        }
                        break;
                }
            }
            var root = new GameObject(Path.GetFileNameWithoutExtension(filename));
            foreach (Part part in parts)
            {
                if (part.faces.Count == 0) continue;
                var verts = new List<Vector3>();
                var uv = new List<Vector2>();
                var nrm = new List<Vector3>();
                var tris = new int[part.faces.Count];
                for (int i = 0; i < part.faces.Count; i++)
                {
                    int[] c = part.faces[i];
                    if (c[0] < 1 || c[0] > positions.Count) throw new Exception("TriLib: bad vertex index in " + filename);
                    verts.Add(positions[c[0] - 1]);
                    uv.Add(c[1] >= 1 && c[1] <= uvs.Count ? uvs[c[1] - 1] : Vector2.zero);
                    nrm.Add(c[2] >= 1 && c[2] <= normals.Count ? normals[c[2] - 1] : Vector3.zero);
                    tris[i] = i;
                }
                var mesh = new Mesh { name = part.name };
                mesh.vertices = verts.ToArray();
                mesh.uv = uv.ToArray();
                mesh.triangles = tris;
                if (normals.Count > 0) mesh.normals = nrm.ToArray(); else mesh.RecalculateNormals();
                mesh.RecalculateBounds();
                var child = new GameObject(part.name);
                child.transform.SetParent(root.transform, false);
                child.AddComponent<MeshFilter>().sharedMesh = mesh;
                child.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = part.name };
            }
            return root;
        }

        private static float F(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

        /// <summary>A 1-based index of the OBJ list (negative counts from its end); 0 when absent.</summary>
        private static int Index(string[] parts, int i, int count)
        {
            if (parts.Length <= i || parts[i].Length == 0) return 0;
            int v = int.Parse(parts[i], CultureInfo.InvariantCulture);
            return v < 0 ? count + v + 1 : v;
        }
    }
}
