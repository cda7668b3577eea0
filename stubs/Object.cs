// Stand-in for the Unity engine (not the real one): Object, GameObject, the component types and
// Transform, written from what the game's scripts and play/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        public static void Destroy(Object obj, float t) => Engine.Run(null, Engine.Later(t, obj));
        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept, live = true;

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = (Transform)Add(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Engine.objects.Add(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform)))
                AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Awake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (components.All(c => !r.type.IsInstanceOfType(c)))
                    Add(r.type);
            Component added = Add(type);
            Engine.Awake(this);
            return added;
        }

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.components.Find(c => c.GetType().Name == type);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub, enabled is a plain field, so setting it calls no OnEnable or OnDisable,
        /// unlike Unity's enabled property, which does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Invoke(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    /// <summary>2D transform: world = parent's position + parent's z-rotation of (parent's scale x local).</summary>
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        Vector3 euler;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Vector3 eulerAngles
        {
            // The parent's angles are added axis by axis, which matches Unity's composed rotations
            // only when every rotation is about z.
            get => _parent == null ? euler : new Vector3(Wrap(_parent.eulerAngles.x + euler.x), Wrap(_parent.eulerAngles.y + euler.y), Wrap(_parent.eulerAngles.z + euler.z));
            set => localEulerAngles = _parent == null ? value : value - _parent.eulerAngles;
        }

        /// <summary>
        /// The z component is the local z alone, unlike Unity, where lossyScale multiplies every
        /// axis by the parents' scales.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? localScale : new Vector3(_parent.lossyScale.x * localScale.x, _parent.lossyScale.y * localScale.y, localScale.z);

        public Vector3 position
        {
            get
            {
                if (_parent == null)
                    return localPosition;
                Vector3 s = _parent.lossyScale;
                // Only the parent's z rotation turns the offset, and its x and y rotations are
                // ignored, unlike Unity.
                return _parent.position + Rotate(new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z), _parent.eulerAngles.z);
            }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = _parent.lossyScale, v = Rotate(value - _parent.position, -_parent.eulerAngles.z);
                localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z);
            }
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform p)
        {
            // Only the world position is kept, while local angles and scale stay as they were, so
            // world rotation and scale change with the new parent; Unity's SetParent keeps all
            // three.
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            position = world;
        }

        internal void Attach(Transform p)
        {
            _parent = p;
            p.children.Add(this);
        }

        public void Translate(Vector3 v) => position += Rotate(v, eulerAngles.z);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        static float Wrap(float a)
        {
            a %= 360;
            return a < 0 ? a + 360 : a;
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public class RectTransform : Transform
    {
    }
}
