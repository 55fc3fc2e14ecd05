// Stand-in for the engine (UnityEngine): physics without a physics engine. Physics.Raycast hits the
// object that the start says the viewer looks at (Physics.lookTarget), else nothing; the trigger
// collider on the gaze (Physics.gazeTrigger, the crosshair) meets that object's collider; LayerMask with
// the layer names; Rigidbody, joints and particle systems keep their state; CharacterController.Move
// moves its transform (no ground, nothing collides).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The names of the 32 layers, as the project's layer settings give them; the start sets the user layers.</summary>
        public static readonly string[] layerNames = CreateBuiltinNames();

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        private static string[] CreateBuiltinNames()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < layerNames.Length; i++)
                if (!string.IsNullOrEmpty(layerNames[i]) && layerNames[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= layerNames.Length) return "";
            return layerNames[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        /// <summary>
        /// The object that the viewer looks at, set by the start (its `look` command). There is no
        /// physics engine: every ray hits this object, when it is active and has an enabled collider
        /// on a layer of the mask within the distance, and nothing else.
        /// </summary>
        public static GameObject lookTarget;

        /// <summary>
        /// The trigger collider that rides on the gaze (the crosshair), set by the start: it meets the
        /// collider of the object looked at, and both objects get OnTriggerEnter when the look starts,
        /// OnTriggerStay each frame and OnTriggerExit when it moves on.
        /// </summary>
        public static Collider gazeTrigger;
        private static Collider touching;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        private static bool Live(Collider c)
        {
            return c != null && c.IsAlive && c.enabled && c.gameObject.activeInHierarchy;
        }

        /// <summary>The physics step's trigger messages, before Update; a collider that goes away leaves without OnTriggerExit.</summary>
        internal static void StepTriggers()
        {
            Collider now = null;
            if (Live(gazeTrigger) && lookTarget != null && lookTarget.activeInHierarchy)
                foreach (var c in lookTarget.GetComponents<Collider>())
                    if (c.enabled && c != gazeTrigger) { now = c; break; }
            if (touching != null && touching != now && Live(touching) && Live(gazeTrigger)) Touch("OnTriggerExit", touching);
            if (now != null) Touch(now == touching ? "OnTriggerStay" : "OnTriggerEnter", now);
            touching = now;
        }

        private static void Touch(string message, Collider other)
        {
            gazeTrigger.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            other.gameObject.SendMessage(message, gazeTrigger, SendMessageOptions.DontRequireReceiver);
        }

        private static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            GameObject target = lookTarget;
            if (target == null || !target.activeInHierarchy) return false;
            if ((layerMask & (1 << target.layer)) == 0) return false;
            Collider collider = null;
            foreach (var c in target.GetComponents<Collider>())
                if (c.enabled) { collider = c; break; }
            if (collider == null) return false;
            Vector3 point = target.transform.position;
            float distance = Vector3.Distance(origin, point);
            if (distance > maxDistance) return false;
            hit.point = point;
            hit.distance = distance;
            hit.normal = distance > 0f ? (origin - point) / distance : -direction.normalized;
            hit.collider = collider;
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit hit; return Cast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit hit; return Cast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit hit; return Cast(origin, direction, out hit, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Cast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Ray ray) { RaycastHit hit; return Cast(ray.origin, ray.direction, out hit, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Cast(ray.origin, ray.direction, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit hit; return Cast(ray.origin, ray.direction, out hit, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, maxDistance, layerMask) ? new[] { hit } : new RaycastHit[0];
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>A body that keeps its state; no simulation moves it.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float mass { get; set; } = 1f;

        /// <summary>The velocity change that the force gives over one physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class FixedJoint : Joint
    {
    }

    /// <summary>What an OnCollisionEnter message carries; no collisions happen here.</summary>
    public class Collision
    {
    }

    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    /// <summary>Move moves the transform by the motion; there is no ground and nothing to collide with.</summary>
    public class CharacterController : Collider
    {
        /// <summary>Never: there is no ground to stand on.</summary>
        public bool isGrounded { get { return false; } }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            transform.position = transform.position + motion;
            return CollisionFlags.None;
        }
    }

    /// <summary>A particle system component that keeps its settings; nothing is emitted or drawn.</summary>
    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
    }
}
