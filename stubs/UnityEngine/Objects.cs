// Engine stand-in: objects, game objects, components and behaviours with the messages the host
// side sends them. Destroyed objects compare equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        internal bool destroyed;
        public string name;
        public HideFlags hideFlags;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Place(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Place(original, parent, t => { t.position = position; t.rotation = rotation; });

        static T Place<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            GameObject copy = Engine.Copy(original as GameObject ?? (original as Component).gameObject, parent, place);
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        internal bool Active => activeSelf && (transform.parent == null || transform.parent.gameObject.Active);
        internal bool InScene => !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.InScene);
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            if (c is Transform t)
            {
                t.Take(transform);
                components[0] = t;
                t.gameObject = this;
                return c;
            }
            Attach(c);
            if (InScene && Active && c is MonoBehaviour b) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = Active;
            activeSelf = value;
            if (InScene && Active != was) Engine.Activate(this, value);
        }

        static IEnumerable<GameObject> Live => Engine.LiveObjects();
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name);
        public static GameObject FindWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        // As in the engine, a destroyed component can no longer be used.
        public T GetComponent<T>() => destroyed ? throw new InvalidOperationException(GetType().Name + " has been destroyed") : gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Timer { public string method; public double due; public float rate; }
        internal bool awoken, started;
        readonly List<Timer> timers = new List<Timer>();
        readonly List<(IEnumerator routine, long frame)> routines = new List<(IEnumerator, long)>();

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            if (enabled) Engine.Send(this, "OnEnable");
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            timers.Add(new Timer { method = methodName, due = Engine.now + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => timers.RemoveAll(t => t.method == methodName);

        public bool IsInvoking(string methodName) => timers.Any(t => t.method == methodName);

        public void StartCoroutine(string methodName) => Begin(Engine.Call(this, methodName));
        public void StartCoroutine(string methodName, object value) => Begin(Engine.Call(this, methodName, value));

        void Begin(object routine)
        {
            var r = (IEnumerator)routine;
            if (r.MoveNext()) routines.Add((r, Engine.frame));
        }

        // Runs the invokes that are due and resumes the coroutines started in an earlier frame.
        internal void Tick()
        {
            foreach (var t in timers.ToList())
            {
                while (timers.Contains(t) && t.due <= Engine.now + 1e-6)
                {
                    if (t.rate > 0) t.due += t.rate;
                    else timers.Remove(t);
                    Engine.Send(this, t.method);
                }
            }
            foreach (var r in routines.ToList())
            {
                if (r.frame < Engine.frame && !r.routine.MoveNext()) routines.Remove(r);
            }
        }
    }

    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        // Keeps the world placement.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            Attach(newParent);
            position = p;
            rotation = r;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal void Take(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            Attach(old.parent);
            old.Attach(null);
            foreach (var c in old.children.ToList()) c.Attach(this);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMax = new Vector2(1, 1);
    }
}
