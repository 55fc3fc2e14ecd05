using System;
using System.Collections.Generic;
using UnityEngine;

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
            foreach (var pair in made)
                pair.Key.SetActive(pair.Value);
        }
    }
}
