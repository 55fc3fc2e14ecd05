// Stand-in for the engine (UnityEngine.Events): UnityAction delegates and UnityEvent with runtime
// listeners (AddListener, RemoveListener, RemoveAllListeners, Invoke in the order added). A
// component's serialized UnityEvent fields are never null, as after the engine's deserialization.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> listeners = new List<Delegate>();

        internal void Add(Delegate call) { if (call != null) listeners.Add(call); }

        internal void Remove(Delegate call)
        {
            int i = listeners.LastIndexOf(call);
            if (i >= 0) listeners.RemoveAt(i);
        }

        internal Delegate[] Calls { get { return listeners.ToArray(); } }

        public void RemoveAllListeners() { listeners.Clear(); }

        // Instantiate: the copy gets its own event with the original's listeners ...
        internal UnityEventBase CopyForClone()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>(listeners);
            return copy;
        }

        // ... and listeners on objects inside the copied tree call the copies of those objects.
        internal void Remap(IDictionary<object, object> map)
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                object target;
                Delegate d = listeners[i];
                if (d.Target != null && d.GetInvocationList().Length == 1 && map.TryGetValue(d.Target, out target))
                    listeners[i] = Delegate.CreateDelegate(d.GetType(), target, d.Method);
            }
        }

        // Fills the null UnityEvent fields that the engine serializes (public or [SerializeField]).
        internal static void FillSerializedEvents(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(UnityEventBase).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (f.IsInitOnly || f.GetValue(c) != null) continue;
                    if (f.FieldType.GetConstructor(Type.EmptyTypes) == null) continue;
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Calls) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls) call(arg0);
        }
    }
}
