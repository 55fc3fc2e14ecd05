// Stand-in for the engine (UnityEngine): Object, GameObject, Component, Behaviour, with the
// engine's null semantics (a destroyed object equals null), deferred Destroy, Instantiate as a copy
// of the tree and of its components' fields, and lookups over the loaded objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public class Object
    {
        private static int nextInstanceId = 1;
        private int instanceId;
        internal bool destroyed;

        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public Object()
        {
            instanceId = nextInstanceId++;
            name = "";
        }

        public int GetInstanceID() { return instanceId; }

        internal bool IsAlive { get { return !destroyed; } }

        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null)) return;
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return EngineHost.AllGameObjects().Where(g => g.activeInHierarchy).ToArray();
            Object[] found = EngineHost.AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && c.IsAlive)
                .Cast<Object>().ToArray();
            // The engine's array is of the type asked for, so that `as T[]` works on it.
            if (!typeof(Object).IsAssignableFrom(type)) return found;
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return FindObjectsOfType(type); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object copy = Copy(original, parent, false, (root) => { root.transform.position = position; root.transform.rotation = rotation; });
            return copy;
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Copy(original, parent, instantiateInWorldSpace, null);
        }

        private static Object Copy(Object original, Transform parent, bool worldStays, Action<GameObject> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Object clone = (Object)CloneFields(original, null);
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<object, object>();
            GameObject copy = GameObject.CopyTree(sourceGo, map);
            copy.name = sourceGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component) RemapFields((Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            if (place != null) place(copy);
            copy.Activate(null);
            if (original is GameObject) return copy;
            return (Object)map[original];
        }

        internal static object CloneFields(object source, object target)
        {
            Type t = source.GetType();
            // The project's own classes are made anew (their field initializers run) and get only the
            // fields that the engine serializes (public or [SerializeField]); the stand-ins' keep all.
            bool project = t.Assembly != typeof(Object).Assembly;
            if (target == null && project)
                target = Activator.CreateInstance(t, true);
            else if (target == null)
            {
                target = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
                ((Object)target).instanceId = nextInstanceId++;
            }
            for (Type ty = t; ty != null && ty != typeof(Object); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (ty.Assembly != typeof(Object).Assembly && (f.IsPublic ? f.IsNotSerialized : !f.IsDefined(typeof(SerializeField), false))) continue;
                    object v = f.GetValue(source);
                    if (v is Array && !(v is Object)) v = ((Array)v).Clone();
                    else if (v is Events.UnityEventBase) v = ((Events.UnityEventBase)v).CopyForClone();
                    else if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                        v = Activator.CreateInstance(v.GetType(), v);
                    f.SetValue(target, v);
                }
            return target;
        }

        private static void RemapFields(Component c, Dictionary<object, object> map)
        {
            for (Type ty = c.GetType(); ty != null && ty != typeof(Component); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    object mapped;
                    if (v != null && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
                    else if (v is Events.UnityEventBase) ((Events.UnityEventBase)v).Remap(map);
                    else if (v is Object[])
                    {
                        var arr = (Object[])v;
                        for (int i = 0; i < arr.Length; i++)
                            if (arr[i] != null && map.TryGetValue(arr[i], out mapped)) arr[i] = (Object)mapped;
                    }
                }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfValue = true;
        internal bool keepOnLoad;
        private Transform transformValue;

        public string tag { get; set; }
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            transformValue = (Transform)AddComponentInternal(typeof(Transform), false);
            EngineHost.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        // A GameObject without registration, for copies that are filled before they live.
        private GameObject(bool unregistered)
        {
            tag = "Untagged";
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public SceneManagement.Scene scene { get { return SceneManagement.SceneManager.GetActiveScene(); } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = transformValue.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) Deactivate();
            activeSelfValue = value;
            if (value && activeInHierarchy) Activate(null);
        }

        internal void Activate(object unused)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour) EngineHost.OnBecameActive((MonoBehaviour)c);
            foreach (Transform child in transformValue.Children.ToArray())
                child.gameObject.Activate(null);
        }

        private void Deactivate()
        {
            foreach (Transform child in transformValue.Children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Deactivate();
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour) EngineHost.OnBecameInactive((MonoBehaviour)c);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentInternal(componentType, true);
            return c;
        }

        private Component AddComponentInternal(Type componentType, bool live)
        {
            var rc = (RequireComponent[])componentType.GetCustomAttributes(typeof(RequireComponent), true);
            foreach (var r in rc)
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null && !t.IsAbstract) AddComponentInternal(t, live);
            Component c;
            EngineHost.pendingOwner = this;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            finally
            {
                EngineHost.pendingOwner = null;
            }
            c.gameObjectValue = this;
            c.name = name;
            Events.UnityEventBase.FillSerializedEvents(c);
            if (c is Transform && transformValue != null) { UseTransform((Transform)c); return c; }
            components.Add(c);
            if (live && c is MonoBehaviour) EngineHost.OnAdded((MonoBehaviour)c);
            return c;
        }

        // A Transform subtype added later (RectTransform) replaces the Transform in its place in the
        // hierarchy, keeping its local values and children.
        private void UseTransform(Transform t)
        {
            Transform old = transformValue;
            t.CopyLocalFrom(old);
            foreach (Transform child in old.Children.ToArray()) child.SetParent(t, false);
            Transform p = old.parent;
            if (p != null)
            {
                int index = old.GetSiblingIndex();
                t.SetParent(p, false);
                p.Children.Remove(old);
                t.SetSiblingIndex(index);
            }
            components[components.IndexOf(old)] = t;
            transformValue = t;
            old.destroyed = true;
        }

        internal static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(true);
            copy.name = source.name;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            foreach (var c in source.components)
            {
                if (!c.IsAlive) continue;
                Component cc;
                if (c is Transform)
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    ((Transform)cc).CopyLocalFrom((Transform)c);
                    if (cc is RectTransform) ((RectTransform)cc).CopyRectFrom((RectTransform)c);
                    copy.transformValue = (Transform)cc;
                }
                else
                {
                    cc = (Component)CloneFields(c, null);
                    cc.name = c.name;
                    if (cc is MonoBehaviour) ((MonoBehaviour)cc).ResetLife();
                }
                cc.gameObjectValue = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            EngineHost.Register(copy);
            foreach (Transform child in source.transform.Children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            foreach (var cc in copy.components)
                if (cc is MonoBehaviour) EngineHost.Track((MonoBehaviour)cc);
            return copy;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (c.IsAlive && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components) if (c.IsAlive && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => c.IsAlive && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(GetComponents(type));
            foreach (Transform child in transformValue.Children) child.gameObject.CollectInChildren(type, includeInactive, result);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var result = new List<T>();
            for (Transform t = transformValue; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && c.IsAlive) received |= EngineHost.Call(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transformValue; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transformValue.Children.ToArray())
                child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var g in EngineHost.AllGameObjects())
                {
                    if (!g.activeInHierarchy || g.name != parts[0] || (rooted && g.transform.parent != null)) continue;
                    Transform t = g.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineHost.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.AllGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.AllGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Plane:
                case PrimitiveType.Quad: go.AddComponent<MeshCollider>(); break;
                default: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        protected Component()
        {
            gameObjectValue = EngineHost.pendingOwner;
        }

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue == null ? null : gameObjectValue.transform; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }

        public new string name
        {
            get { return gameObjectValue != null ? gameObjectValue.name : base.name; }
            set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; }
        }

        public bool CompareTag(string tag) { return gameObjectValue.tag == tag; }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public Component GetComponent(string type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { gameObjectValue.GetComponents(results); }
        public Component[] GetComponents(Type type) { return gameObjectValue.GetComponents(type); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return gameObjectValue.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return gameObjectValue.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return gameObjectValue.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return gameObjectValue.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>() { return gameObjectValue.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObjectValue.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectValue.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObjectValue.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObjectValue.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectValue.BroadcastMessage(methodName, parameter, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectValue.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour) EngineHost.OnEnabledChanged((MonoBehaviour)this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
