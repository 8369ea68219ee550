// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with Unity's messages found by name. The player loop that calls them is in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string _name;

        public virtual string name { get => _name; set => _name = value; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// Two distinct destroyed objects are equal here, while Unity compares their instance IDs
        /// and finds them unequal.
        /// </summary>
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// For a component this destroys its whole GameObject, while Unity removes just that
        /// component.
        /// </summary>
        public static void Destroy(Object o) => Engine.Destroy(o is Component c ? c.gameObject : (GameObject)o);

        public static void DontDestroyOnLoad(Object o) {
            var t = o is Component c ? c.transform : ((GameObject)o).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.dontDestroyOnLoad = true;
        }

        // A copy of a prefab object: its children, its components and their serialized fields, with references
        // inside the copied hierarchy pointed at the copies.
        public static GameObject Instantiate(GameObject original) {
            var map = new Dictionary<object, object>();
            var copy = Engine.Copy(original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform))) {
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType) {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                        var value = f.GetValue(pair.Key);
                        if (value != null && map.TryGetValue(value, out var mapped)) value = mapped;
                        // Lists, arrays and other non-Object values are assigned by reference, so
                        // the copy shares them with the original, while Unity clones them through
                        // serialization.
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            if (copy.activeInHierarchy) Engine.Propagate(copy, true, true);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : class => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components are searched, so asking for GameObject yields an empty array here, while
        /// Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : class =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;

        public Transform transform { get; private set; }
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object", params Type[] components) {
            this.name = name;
            all.Add(this);
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        internal Component Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            var c = Attach((Component)Activator.CreateInstance(type));
            if (c is MonoBehaviour b && !Engine.loading && activeInHierarchy) Engine.Enable(b);
            return c;
        }

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            var was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && !Engine.loading) Engine.Propagate(this, value, true);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Transform : Component {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 position {
            // Only local positions are summed up the parents, without the rotation and scale that
            // Unity's Transform applies.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        // Setting the parent keeps the world position, as Unity does.
        public Transform parent {
            get => _parent;
            set {
                var p = position;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;
    }
}
