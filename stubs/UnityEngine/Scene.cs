// Stand-in for the Unity engine: the scene's objects and components, and the frame the host runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies through MemberwiseClone, so reference fields of the copied components still point
        /// at the original's objects; Unity's Instantiate redirects references to objects inside
        /// the copied hierarchy onto their copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = original.Copy();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => active = value;
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        internal GameObject Copy()
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.local = transform.local;
            copy.transform.rotation = transform.rotation;
            foreach (var component in components.Skip(1))
                copy.components.Add(component.CopyTo(copy));
            foreach (var child in transform.children)
                child.gameObject.Copy().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 local;
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// World position is only the parent's world position plus the local offset: parent
        /// rotation and scale play no part here, unlike Unity, and rotation is held as a world
        /// value.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public void Rotate(Vector3 eulers) => rotation *= Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Keeps the local offset, so the world position becomes parent plus the old offset, and
        /// the object stays in its old parent's children; Unity keeps the world position by default
        /// and detaches the object from its old parent.
        /// </summary>
        public void SetParent(Transform parent)
        {
            this.parent = parent;
            parent.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.behaviour == this && i.method == methodName);
    }

    public static class Engine
    {
        internal const float step = 0.02f;
        internal static double time;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void NewScene()
        {
            objects.Clear();
            destroyed.Clear();
            invokes.Clear();
            started.Clear();
            contacts.Clear();
            time = 0;
            Time.timeScale = 1;
            Input.EndFrame();
        }

        /// <summary>
        /// Each call is one frame with exactly one FixedUpdate pass before physics and Update, then
        /// due Invokes and deferred destruction; Unity may run FixedUpdate zero or several times a
        /// frame, and Awake, OnEnable and LateUpdate are never called here.
        /// </summary>
        public static void Frame()
        {
            time += Time.deltaTime;
            var scene = objects.ToList();
            var behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy && started.Add(b)))
                Call(behaviour, "Start");
            Each(behaviours, "FixedUpdate");
            Physics(scene);
            Each(behaviours, "Update");
            foreach (var invoke in invokes.Where(i => i.due <= time + 1e-6).ToList())
                if (invokes.Remove(invoke) && invoke.behaviour.gameObject.activeInHierarchy)
                    Call(invoke.behaviour, invoke.method);
            foreach (var source in scene.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null))
                source.Advance(step);
            destroyed.ForEach(Remove);
            destroyed.Clear();
            Input.EndFrame();
        }

        static void Each(List<MonoBehaviour> behaviours, string method)
        {
            foreach (var behaviour in behaviours.Where(b => started.Contains(b) && b.gameObject.activeInHierarchy))
                Call(behaviour, method);
        }

        static void Call(MonoBehaviour behaviour, string method, object argument = null)
        {
            var found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(behaviour, found.GetParameters().Length == 0 ? null : new[] { argument });
        }

        static void Physics(List<GameObject> scene)
        {
            var colliders = scene.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            foreach (var body in scene.Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic && r.gameObject.activeInHierarchy))
            {
                if (body.useGravity)
                    body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
                var own = body.GetComponent<Collider>();
                foreach (var other in colliders.Where(c => own != null && c != own && Overlap(own, c)))
                    if (touching.Add((own, other)) && !contacts.Contains((own, other)) && !touching.Contains((other, own)))
                        Touch(own, other);
            }
            contacts = touching;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 gap = a.transform.position - b.transform.position, reach = a.size + b.size;
            return Math.Abs(gap.x) * 2 < reach.x && Math.Abs(gap.y) * 2 < reach.y && Math.Abs(gap.z) * 2 < reach.z;
        }

        static void Touch(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a.gameObject, "OnTriggerEnter", b);
                Send(b.gameObject, "OnTriggerEnter", a);
            }
            else
            {
                Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
            }
        }

        static void Send(GameObject target, string method, object argument)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, method, argument);
        }

        static void Remove(GameObject obj)
        {
            objects.Remove(obj);
            obj.transform.parent?.children.Remove(obj.transform);
            foreach (var child in obj.transform.children.ToList())
                Remove(child.gameObject);
        }
    }
}
