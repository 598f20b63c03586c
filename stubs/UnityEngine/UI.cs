// Stand-in for the Unity engine's UI, events and event system (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems), which can't be had here. Nothing is drawn: the
// graphics keep what they are given, and the host sends the pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Mimics Unity's event delegates and a few UI classes, which only keep the values they are
    /// given; the notes mark only where behaviour departs from Unity.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneFor(Func<object, object> remap);

        /// <summary>A listener bound to an object that was cloned is bound to its clone.</summary>
        internal static D Rebind<D>(D listener, Func<object, object> remap) where D : Delegate
        {
            if (listener.Target is Object target && !ReferenceEquals(remap(target), target))
            {
                return (D)Delegate.CreateDelegate(typeof(D), remap(target), listener.Method);
            }
            return listener;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }

        internal override UnityEventBase CloneFor(Func<object, object> remap)
        {
            UnityEvent copy = new UnityEvent();
            listeners.ForEach(l => copy.listeners.Add(Rebind(l, remap)));
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }

        internal override UnityEventBase CloneFor(Func<object, object> remap)
        {
            UnityEvent<T0> copy = new UnityEvent<T0>();
            listeners.ForEach(l => copy.listeners.Add(Rebind(l, remap)));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton { Left, Right }

        public InputButton button;
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled && gameObject.activeInHierarchy && eventData.button == PointerEventData.InputButton.Left)
            {
                onClick.Invoke();
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        /// <summary>Setting it fires onValueChanged; turning it on turns the group's other toggles off.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (on && group != null)
                {
                    foreach (GameObject go in Engine.objects.ToArray())
                    {
                        foreach (Toggle other in go.GetComponents<Toggle>())
                        {
                            if (other != this && other.group == group && other.isOn)
                            {
                                other.isOn = false;
                            }
                        }
                    }
                }
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity's Toggle, which ignores clicks while it is disabled or its object is
            // inactive, this stub checks only interactable and the mouse button.
            if (!interactable || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (on && group != null)
            {
                return;
            }
            isOn = !isOn;
        }
    }
}
