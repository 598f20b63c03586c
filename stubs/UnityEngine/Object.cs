// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, MonoBehaviour), which can't be had here. Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Mimics UnityEngine.Object and its GameObject, Component and Transform family for the game's
    /// scripts; the notes below mark only where it departs from Unity.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Returns the bare name, whereas Unity's ToString also appends the type in brackets.
            return name;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, null);
        }

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which applies it to the clone; the
        /// same holds for the overload below.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, null, position);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, position);
        }

        /// <summary>Takes effect at the end of the frame, or after delay seconds of game time.</summary>
        public static void Destroy(Object obj, float delay = 0f)
        {
            if (obj)
            {
                Engine.QueueDestroy(obj, Time.time + delay);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                Engine.DestroyNow(obj);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _active = true;
        internal long order;
        public string tag = "Untagged";

        /// <summary>With typeof(RectTransform) among the types, the object gets a RectTransform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            order = Engine.NextOrder();
            // Only RectTransform is looked for among the types, so any other listed type gets no
            // component, unlike Unity, which adds one for each type given.
            _transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            Engine.Register(this);
        }

        public Transform transform => _transform;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }
            _active = value;
            if (value && activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c2 = (Component)Activator.CreateInstance(type, true);
            c2.gameObject = this;
            components.Add(c2);
            if (!Engine.loading && activeInHierarchy && c2 is MonoBehaviour mb)
            {
                Engine.Awake(mb);
            }
            return c2;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Depth first, this object first, skipping inactive objects.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!_active)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in _transform.children)
            {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>Calls the named method, public or private, on every component that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.destroyed)
                {
                    Engine.Call(mb, methodName);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get => _gameObject;
            internal set => _gameObject = value;
        }

        public override string name => _gameObject.name;

        public Transform transform => _gameObject._transform;

        public string tag => _gameObject.tag;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Transform parent => _parent;

        /// <summary>The parent's position plus localPosition.</summary>
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale play no part in this sum.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (!wasActive && gameObject.activeInHierarchy)
            {
                Engine.AwakeTree(gameObject);
            }
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        public int GetSiblingIndex()
        {
            return _parent == null ? 0 : _parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
            {
                return;
            }
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
        }

        /// <summary>A child by name, or a path of names split by '/'.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.gameObject.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        /// <summary>Rotation plays no part in this stand-in's 2D layout, so nothing turns.</summary>
        public void LookAt(Vector3 target)
        {
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly long order = Engine.NextOrder();
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }
}
