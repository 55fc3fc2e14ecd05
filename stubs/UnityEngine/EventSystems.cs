// Stand-in for the engine (UnityEngine.EventSystems): the event system (current, selection with
// select/deselect events, each frame the Process of its enabled input module), event data, the
// handler interfaces, ExecuteEvents (reaches the handler interfaces on the target's active and
// enabled components) and EventTrigger (dispatches to its entries).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;
        private bool selecting;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (selected == this.selected) return;
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                selecting = false;
            }
        }

        protected override void OnEnable()
        {
            if (!systems.Contains(this)) systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
        }

        // The engine's event system asks its input module to process the frame's input.
        void Update()
        {
            if (current != this) return;
            foreach (var module in GetComponents<BaseInputModule>())
                if (module.isActiveAndEnabled)
                {
                    module.Process();
                    break;
                }
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseEventData baseEventData;

        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        protected virtual BaseEventData GetBaseEventData()
        {
            if (baseEventData == null) baseEventData = new BaseEventData(eventSystem);
            baseEventData.Reset();
            return baseEventData;
        }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used { get { return m_Used; } }
        public virtual void Reset() { m_Used = false; }
        public virtual void Use() { m_Used = true; }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        public GameObject selectedObject
        {
            get { return eventSystem.currentSelectedGameObject; }
            set { eventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T cast = data as T;
            if (cast == null) throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data == null ? "null" : data.GetType().Name, typeof(T).Name));
            return cast;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, d) => h.OnDeselect(d); } }
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get { return (h, d) => h.OnUpdateSelected(d); } }
        public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }

        // The target's components that take events of type T: enabled behaviours on an active
        // object, or any other component.
        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var result = new List<T>();
            if (target == null || !target.activeInHierarchy) return result;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!(c is T)) continue;
                var b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                result.Add((T)(object)c);
            }
            return result;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try
                {
                    functor(h, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData callbackData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, callbackData, callbackFunction)) return t.gameObject;
            return null;
        }

        private static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    public class EventTrigger : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectHandler, IDeselectHandler, IUpdateSelectedHandler, ISubmitHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get
            {
                if (m_Delegates == null) m_Delegates = new List<Entry>();
                return m_Delegates;
            }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
    }
}
