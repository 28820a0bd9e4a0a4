// Stand-in for the Unity engine (UnityEngine), which can't be had here: a plain replacement that
// lets the game's scripts run. This file holds objects, components, transforms and the frame loop;
// Engine holds the entry points a host needs (run a frame, start anew, list the live objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null and is false, as in the engine.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>
        /// The object is destroyed at once here, and a component passed in fails the cast to
        /// GameObject. Unity waits until the end of the frame's updates and, given a component,
        /// removes only that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) =>
            (target as GameObject ?? ((Component)target).gameObject).kept = true;

        /// <summary>
        /// Copies the object with its children and components; references inside the copy point at
        /// the copy. The copy is awake at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object mapped))
                            field.SetValue(component, mapped);
            Engine.Wake(copy.Hierarchy());
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private ones too, and the clone shares lists
                // and arrays with the original. Unity copies only serialized fields, into new
                // lists and arrays.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Awake and OnEnable wait for the next Engine.Frame here, unlike Unity, which runs them
        /// inside AddComponent on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() where T : class =>
            Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>() where T : class =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Turning an object off sends no OnDisable here, unlike Unity. Turning it on sends
        /// OnEnable through Engine.Enable.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                Engine.Enable(Hierarchy());
        }

        /// <summary>
        /// Only the name is compared here, unlike Unity, which also accepts a path such as
        /// "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        /// <summary>This object first, then its children depth first.</summary>
        internal IEnumerable<GameObject> Hierarchy() =>
            new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Hierarchy()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : class => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable, unlike Unity's
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs to the first yield now, then on from the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
            return new Coroutine();
        }
    }

    public sealed class Coroutine { }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            localScale = parent == null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
        }

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? local : parent.TransformPoint(local);
        }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = parent == null ? point : parent.InverseTransformPoint(point);
            return Vector3.Divide(Quaternion.Inverse(localRotation) * (local - localPosition), localScale);
        }

        /// <summary>Enumerating a transform gives its direct children.</summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>The frame loop and the host's entry points.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        public static int frameCount { get; private set; }

        /// <summary>The objects of the loaded scenes, active or not; prefabs are not among them.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>
        /// One frame: room callbacks, a scene load asked for before this frame, Awake for objects
        /// added since, Start, Update, coroutines, then the physics' enter messages.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            Photon.Pun.PhotonNetwork.Dispatch();
            SceneManager.LoadPending();
            Wake(objects);
            for (bool started = true; started;)
            {
                started = false;
                foreach (var b in Behaviours<MonoBehaviour>().Where(b => b && b.awoken && !b.started && b.enabled))
                {
                    b.started = started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in Behaviours<MonoBehaviour>().Where(b => b.started))
                if (b && b.enabled && b.gameObject.activeInHierarchy)
                    Send(b, "Update");
            foreach (var r in routines.Where(r => r.due <= Time.time + 1e-4f).ToList())
            {
                routines.Remove(r);
                if (r.owner && r.owner.gameObject.activeInHierarchy) Step(r.owner, r.routine);
            }
            Physics.Step();
            Input.EndFrame();
        }

        /// <summary>Destroys every object, kept ones too, and starts time again.</summary>
        public static void Reset()
        {
            foreach (var root in objects.Where(g => g.transform.parent == null).ToList()) Destroy(root);
            routines.Clear();
            frameCount = 0;
            Input.Clear();
        }

        /// <summary>Host: takes the object and its children out of the scene, to serve as a prefab.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            objects.RemoveAll(g => prefab.Hierarchy().Contains(g));
            return prefab;
        }

        internal static List<T> Behaviours<T>() where T : Behaviour =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Awake and OnEnable for behaviours of active objects that have not woken yet.</summary>
        internal static void Wake(IEnumerable<GameObject> gameObjects)
        {
            foreach (var b in gameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.awoken || b.destroyed) continue;
                b.awoken = true;
                Send(b, "Awake");
                if (b.enabled) Send(b, "OnEnable");
            }
        }

        internal static void Enable(IEnumerable<GameObject> gameObjects)
        {
            var list = gameObjects.Where(g => objects.Contains(g)).ToList();
            foreach (var b in list.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken && b.enabled).ToList())
                Send(b, "OnEnable");
            Wake(list);
        }

        internal static void Destroy(GameObject gameObject)
        {
            if (gameObject is null || gameObject.destroyed) return;
            foreach (var g in gameObject.Hierarchy().ToList())
            {
                foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Send(b, "OnDestroy");
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime / 2)));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Calls a message method by name, whatever its access, also in base classes; an exception
        /// is logged and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.GetBaseException());
            }
        }
    }
}
