// Stand-in for the engine (UnityEngine): renderers and colliders as components that keep their
// state; nothing is drawn and no physics engine runs.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materialsValue = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Rendering.LightProbeUsage lightProbeUsage { get; set; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }

        public Material sharedMaterial
        {
            get { return materialsValue.Length > 0 ? materialsValue[0] : null; }
            set { if (materialsValue.Length == 0) materialsValue = new Material[1]; materialsValue[0] = value; instanced = false; }
        }

        public Material[] sharedMaterials { get { return (Material[])materialsValue.Clone(); } set { materialsValue = (Material[])value.Clone(); instanced = false; } }

        // Reading material gives this renderer its own copy, as the engine does.
        public Material material
        {
            get
            {
                if (materialsValue.Length == 0 || materialsValue[0] == null) return null;
                if (!instanced) { materialsValue = materialsValue.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
                return materialsValue[0];
            }
            set { sharedMaterial = value; instanced = true; }
        }

        public Material[] materials
        {
            get { var first = material; return (Material[])materialsValue.Clone(); }
            set { materialsValue = (Material[])value.Clone(); instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum LightProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        UseProxyVolume = 2
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        BlendProbesAndSkybox = 2,
        Simple = 3
    }

    public enum IndexFormat
    {
        UInt16 = 0,
        UInt32 = 1
    }
}
