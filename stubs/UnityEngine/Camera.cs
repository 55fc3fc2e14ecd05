// Stand-in for the engine (UnityEngine): Camera, a component that keeps its settings and does the
// real projection math (screen, viewport and world points, rays) on its transform; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum StereoTargetEyeMask
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = 3
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth { get; set; }
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        /// <summary>The normalized viewport rectangle on the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged MainCamera, as the engine finds it.</summary>
        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
        }

        /// <summary>The enabled cameras of active objects, by depth.</summary>
        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
        }

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }

        /// <summary>World to camera space; camera space looks down -z, as the engine's does.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        /// <summary>Copies every setting of the other camera, and its transform's position and rotation and its layer.</summary>
        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            depth = other.depth;
            stereoTargetEye = other.stereoTargetEye;
            rect = other.rect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(cam);
            return new Vector3((ndc.x + 1f) * 0.5f, (ndc.y + 1f) * 0.5f, -cam.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        /// <summary>The world point at viewport (x, y) and z world units in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
            Vector3 local;
            if (orthographic) local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, position.z);
            else
            {
                float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                local = new Vector3(nx * tan * aspect * position.z, ny * tan * position.z, position.z);
            }
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
            if (orthographic)
            {
                float h = orthographicSize, w = h * aspect;
                Vector3 origin = transform.position + transform.right * (nx * w) + transform.up * (ny * h) + transform.forward * nearClipPlane;
                return new Ray(origin, transform.forward);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3(nx * tan * aspect, ny * tan, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir.normalized * nearClipPlane, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
