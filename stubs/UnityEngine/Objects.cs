// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        static Object Alive(Object o) => o is null || o.destroyed ? null : o;

        // As in Unity, a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o) is not null;
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        internal virtual Object Clone() => throw new NotSupportedException("Instantiate " + GetType().Name);

        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();

        /// <summary>
        /// Only GameObjects are queued; destroying a component does nothing here, while Unity
        /// removes it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && go) Engine.destroyQueue.Add(go);
        }

        /// <summary>
        /// A component throws here on the cast; Unity keeps that component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Func<GameObject> builder;
        internal bool kept;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            Attach(transform = new Transform());
            Engine.objects.Add(this);
        }

        // A prefab that Resources.Load hands out: Instantiate calls the host's builder.
        internal GameObject(string name, Func<GameObject> builder)
        {
            this.name = name;
            this.builder = builder;
        }

        /// <summary>
        /// Only prefabs from Resources.Load carry a builder, so cloning any other GameObject fails
        /// here, where Unity copies it.
        /// </summary>
        internal override Object Clone() => builder();

        /// <summary>
        /// No OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types)
                    if (!components.Any(t.IsInstanceOfType)) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(type);
            if (c is RectTransform rect)
            {
                rect.TakeOver(transform);
                components.Remove(transform);
                transform = rect;
            }
            Attach(c);
            if (c is MonoBehaviour b) Engine.Awaken(b);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        internal void Destroyed()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children.ToList()) child.gameObject.Destroyed();
            transform.parent?.children.Remove(transform);
            Engine.objects.Remove(this);
        }

        // By name, or by path "A/B/C", among active objects.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == parts[^1] && Under(o.transform.parent, parts, parts.Length - 2));
        }

        static bool Under(Transform p, string[] parts, int i) =>
            i < 0 || (p != null && p.gameObject.name == parts[i] && Under(p.parent, parts, i - 1));

        /// <summary>
        /// An undefined tag just gives an empty array, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        /// <summary>
        /// Adds offsets only, so a parent's rotation and scale are ignored, unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        // Keeps the world position, as Unity does by default.
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = world;
        }

        public void SetSiblingIndex(int index)
        {
            // A root keeps its place here; Unity reorders roots within the scene.
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
        }

        // Its children, as in Unity's foreach over a transform.
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            eulerAngles = old.eulerAngles;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Equal to localPosition, ignoring anchors; Unity measures it from the anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
