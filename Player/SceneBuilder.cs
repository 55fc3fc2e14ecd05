using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Lays out one scene as the engine loads it: every object is made inactive, its components are
    /// added and their inspector fields wired, and only then are the objects activated, so that Awake
    /// sees the wired fields. Templates (the prefabs of the scene's fields) hang under an inactive
    /// store, so they never wake; Instantiate copies them as live objects.
    /// </summary>
    public class SceneBuilder
    {
        private readonly List<KeyValuePair<GameObject, bool>> made = new List<KeyValuePair<GameObject, bool>>();
        private static GameObject templateStore;

        public GameObject Make(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent, false);
            made.Add(new KeyValuePair<GameObject, bool>(go, active));
            return go;
        }

        public GameObject Make(string name, GameObject parent, bool active = true)
        {
            return Make(name, parent.transform, active);
        }

        public T Add<T>(GameObject go, Action<T> wire = null) where T : Component
        {
            T c = go.AddComponent<T>();
            if (wire != null)
                wire(c);
            return c;
        }

        /// <summary>
        /// Adds the component, wires the fields given, then fills every other inspector field that is
        /// still empty and holds a plain scene part (an object, a UI element, a renderer, a material,
        /// a texture) with a child of that name, as the scene's own children would be. Fields of the
        /// project's own components are wired by hand.
        /// </summary>
        public T AddWired<T>(GameObject go, Action<T> wire = null) where T : Component
        {
            return Fill(Add(go, wire));
        }

        /// <summary>Fills the empty plain scene parts of a component already added (see AddWired).</summary>
        public T Fill<T>(T c) where T : Component
        {
            GameObject go = c.gameObject;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
                        continue;
                    object value = f.GetValue(c);
                    if (value != null && !(value is UnityEngine.Object && (UnityEngine.Object)value == null))
                        continue;
                    object part = Part(f.FieldType, f.Name, go);
                    if (part != null)
                        f.SetValue(c, part);
                }
            return c;
        }

        private object Part(Type type, string name, GameObject parent)
        {
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type == typeof(GameObject))
                return Make(name, parent);
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return Make(name, parent).AddComponent<RectTransform>();
            if (type == typeof(Material))
                return new Material(Shader.Find("Unlit/Texture")) { name = name };
            if (type == typeof(Texture) || type == typeof(Texture2D))
                return new Texture2D(2, 2) { name = name };
            if (type == typeof(Sprite))
                return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (type == typeof(Shader))
                return Shader.Find("Unlit/Texture");
            if (type == typeof(Renderer))
                return Make(name, parent).AddComponent<MeshRenderer>();
            bool plain = type == typeof(MeshRenderer) || type == typeof(TextMesh) || type == typeof(Camera)
                || type == typeof(AudioSource) || typeof(Collider).IsAssignableFrom(type)
                || (type.Namespace == "UnityEngine.UI" && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
            if (plain)
                return Make(name, parent).AddComponent(type);
            return null;
        }

        /// <summary>An object of the prefab store: active itself, never awake until it is copied.</summary>
        public static GameObject Template(string name)
        {
            if (templateStore == null)
            {
                templateStore = new GameObject("(templates)");
                templateStore.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(templateStore);
            }
            var go = new GameObject(name);
            go.transform.SetParent(templateStore.transform, false);
            return go;
        }

        /// <summary>Activates what the scene holds active, parents first.</summary>
        public void Finish()
        {
            EngineHost.ActivateScene(made);
        }
    }
}
