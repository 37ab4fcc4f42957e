// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// the components' fields and events only, with no layout and no drawing. A click is what the start's
// `click` sends: pointer down, click and up to the object's handlers, as Unity's event system does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call wired in the scene or prefab; Instantiate points its target at the copy.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        /// <summary>The fixed argument the editor gives a call (bool, int, float or string), or null for the event's own.</summary>
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>What wiring a listener in the editor does: the call survives Instantiate.</summary>
        public void AddPersistentListener(Delegate call)
        {
            persistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (var call in persistentCalls.ToList())
            {
                if (!call.target) continue;
                var callArgs = call.argument != null ? new[] { call.argument } : args;
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(m => m.Name == call.methodName && m.GetParameters().Length <= callArgs.Length);
                try { method.Invoke(call.target, callArgs.Take(method.GetParameters().Length).ToArray()); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            foreach (var listener in listeners.ToList())
            {
                try { listener.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        /// <summary>Fades what is drawn, not the colour; nothing is drawn here.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        Image imageValue;
        public Image image { get { return imageValue ?? GetComponent<Image>(); } set { imageValue = value; } }
        /// <summary>
        /// Only this component's own flags count. Unity's Selectable also becomes non-interactable
        /// when a parent CanvasGroup has interactable turned off, and CanvasGroup here has no such
        /// setting.
        /// </summary>
        internal bool Clickable { get { return interactable && isActiveAndEnabled; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (Clickable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        bool isOnValue = true;

        /// <summary>Setting a new value raises onValueChanged; in a group, turning one on turns the others off.</summary>
        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                // Setting false always takes effect here, even on the last toggle that is on in a
                // group without allowSwitchOff. Unity keeps that toggle on when the setter is
                // used. Here only a pointer click is held back.
                if (isOnValue == value) return;
                isOnValue = value;
                if (value && group != null)
                    foreach (var other in Object.FindObjectsOfType<Toggle>())
                        if (other != this && other.group == group) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable && !(isOn && group != null && !group.allowSwitchOff)) isOn = !isOn;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public abstract class LayoutGroup : Behaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public class EventSystem : Behaviour
    {
        /// <summary>What Unity's event system does on a tap: pointer down, click and up to every handler of the object.</summary>
        public static void Click(GameObject target)
        {
            var data = new PointerEventData();
            // Only the target's own components are called. Unity's event system goes up to the
            // nearest parent that has a handler when the hit object has none.
            foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            // The click is sent before pointer up here. Unity's input modules send pointer up
            // first and then the click.
            foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        }
    }

    public enum EventTriggerType { PointerDown, PointerUp }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers { get; set; } = new List<Entry>();

        void Raise(EventTriggerType type, BaseEventData data)
        {
            foreach (var e in triggers.ToList()) if (e.eventID == type) e.callback.Invoke(data);
        }
        public void OnPointerDown(PointerEventData eventData) { Raise(EventTriggerType.PointerDown, eventData); }
        public void OnPointerUp(PointerEventData eventData) { Raise(EventTriggerType.PointerUp, eventData); }
    }
}
