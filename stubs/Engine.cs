// Stand-in for the Unity engine's object model (namespace UnityEngine): game objects, components,
// message methods, coroutines and frames, and the small host API (Engine) that example/ and the
// tests call to load levels, run frames and reach objects. It is not Unity: it runs the game's
// scripts plainly and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model inside a plain host. Objects and their components sit in
    /// lists, and components are built by reflection. Message methods are found by name and called
    /// the same way. Engine.Step runs one frame: pending Starts, then Updates, then coroutines,
    /// then it kills destroyed objects and loads any requested level.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Only a GameObject can be copied here, and a component throws InvalidCastException. Unity
        /// instead copies the component's whole object and returns the copy's matching component.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Engine.Copy((GameObject)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Copy((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Only whole objects can be destroyed here, and a component throws InvalidCastException.
        /// Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add((GameObject)obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, detached, destroyed;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating calls no OnDisable. Reactivating calls OnEnable only on components never
        /// woken before. Unity calls OnDisable and OnEnable on every change.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Engine.Add(this, typeof(T));
        }

        public Component AddComponent(System.Type componentType)
        {
            return Engine.Add(this, componentType);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Tree(this).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static GameObject Find(string path)
        {
            return Engine.Find(path).FirstOrDefault(g => g.activeInHierarchy);
        }

        /// <summary>
        /// There is no check that the tag is defined, so an unknown tag just gives null. Unity
        /// throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Scene().FirstOrDefault(g => g.tag == tag);
        }

        /// <summary>
        /// A message that no component receives passes silently here. By default Unity logs an
        /// error for it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                Engine.Invoke(c, methodName, value);
        }

        /// <summary>
        /// The empty body samples nothing and moves nothing. Unity poses the object as the clip
        /// stands at that time.
        /// </summary>
        public void SampleAnimation(AnimationClip clip, float time)
        {
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it calls neither OnEnable nor OnDisable as Unity's
        /// property does. Step reads it only before calling Update.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent == value) return;
                if (_parent != null) _parent.children.Remove(this);
                else Engine.roots.Remove(go);
                _parent = value;
                if (value != null) value.children.Add(this);
                else if (!go.detached) Engine.roots.Add(go);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = (localRotation * Quaternion.AngleAxis(angle, axis)).Normalized();
        }

        // The old Unity call took the angle in radians.
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            Rotate(axis, angle * 180f / (float)Math.PI);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                t = t == null ? null : t.children.FirstOrDefault(c => c.name == part);
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double resumeAt;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    /// <summary>
    /// The host's side of the engine: levels, frames, and reaching the scene's objects.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.016f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static string pendingLevel;
        internal static int frame;
        internal static double now;
        private static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Component> starting = new List<Component>();
        private static readonly List<Component> updating = new List<Component>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool building;

        public static void RegisterLevel(string name, Action builder)
        {
            levels[name] = builder;
        }

        /// <summary>
        /// Destroys the old level's objects, runs the level's builder, then wakes what it built.
        /// </summary>
        public static void LoadLevel(string name)
        {
            foreach (var g in roots.ToArray())
                Kill(g);
            building = true;
            try
            {
                levels[name]();
            }
            finally
            {
                building = false;
            }
            WakeAll(Scene().SelectMany(g => g.components).ToList());
        }

        /// <summary>
        /// One frame: pending Starts, Updates, coroutines, then destroyed objects and level loads.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;

            var waiting = new List<Component>();
            var pending = starting.ToArray();
            foreach (var c in pending)
            {
                if (c.go.destroyed) continue;
                if (!c.go.activeInHierarchy) waiting.Add(c);
                else
                {
                    c.started = true;
                    Invoke(c, "Start");
                }
            }
            starting = waiting.Concat(starting.Skip(pending.Length)).ToList();

            foreach (var c in updating.ToArray())
                if (c.started && !c.go.destroyed && c.go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    Invoke(c, "Update");

            foreach (var co in coroutines.ToArray())
                if (Ready(co)) Run(co);
            coroutines.RemoveAll(co => co.done);

            foreach (var g in doomed.ToArray())
                Kill(g);
            doomed.Clear();
            updating.RemoveAll(c => c.go.destroyed);

            if (pendingLevel == null) return;
            var level = pendingLevel;
            pendingLevel = null;
            LoadLevel(level);
        }

        /// <summary>
        /// Runs that much game time in 0.016 s frames.
        /// </summary>
        public static void Run(double seconds)
        {
            for (var i = (int)Math.Ceiling(seconds / FrameTime - 1e-6); i > 0; i--)
                Step();
        }

        /// <summary>
        /// Takes an object out of the scene: a prefab that is only copied, never woken or updated.
        /// </summary>
        public static GameObject Asset(GameObject g)
        {
            roots.Remove(g);
            g.detached = true;
            return g;
        }

        public static void RegisterResource(string name, GameObject prefab)
        {
            Resources.prefabs[name] = Asset(prefab);
        }

        /// <summary>
        /// Every object at a '/' path; where siblings share a name, each of them is tried.
        /// </summary>
        public static IEnumerable<GameObject> Find(string path)
        {
            var parts = path.Split('/');
            var found = roots.Where(g => g.name == parts[0]);
            foreach (var part in parts.Skip(1))
                found = found.SelectMany(g => g.transform.children.Select(t => t.gameObject).Where(c => c.name == part)).ToList();
            return found.ToList();
        }

        /// <summary>
        /// The scene's active objects, depth first in creation order.
        /// </summary>
        public static IEnumerable<GameObject> Scene()
        {
            return roots.ToArray().SelectMany(Tree);
        }

        public static void Broadcast(string methodName, object value)
        {
            foreach (var c in Scene().SelectMany(g => g.components).ToList())
                Invoke(c, methodName, value);
        }

        /// <summary>
        /// The player types into the open on-screen keyboard and closes it.
        /// </summary>
        public static void Type(string text)
        {
            var keyboard = TouchScreenKeyboard.current;
            if (keyboard == null) return;
            keyboard.text = text;
            keyboard.done = true;
            TouchScreenKeyboard.current = null;
        }

        /// <summary>
        /// For tests: an empty scene, time at zero, preferences in memory, the stand-ins cleared.
        /// </summary>
        public static void Reset()
        {
            foreach (var g in roots.ToArray())
                Kill(g);
            coroutines.Clear();
            starting.Clear();
            updating.Clear();
            doomed.Clear();
            pendingLevel = null;
            now = 0;
            Time.timeScale = 1f;
            PlayerPrefs.Clear();
            Resources.prefabs.Clear();
            PoolManager.Pools.Clear();
            TouchScreenKeyboard.current = null;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AudioController.Reset();
            GoogleIAB.Reset();
            FlurryAndroidManager.onVideoCompletedEvent = null;
            FlurryAndroidManager.onAdClosedEvent = null;
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            if (!g.active || g.destroyed) return Enumerable.Empty<GameObject>();
            return new[] { g }.Concat(g.transform.children.ToArray().SelectMany(t => Tree(t.gameObject)));
        }

        internal static Component Add(GameObject g, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!g.components.Any(r.type.IsInstanceOfType))
                    Add(g, r.type);

            // Made as Unity makes components: the nearest parameterless constructor up the class
            // chain runs on the uninitialized object.
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null; t = t.BaseType)
            {
                var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                if (ctor == null) continue;
                ctor.Invoke(c, null);
                break;
            }
            c.go = g;
            g.components.Add(c);
            if (!building && InScene(g) && g.activeInHierarchy)
                WakeAll(new List<Component> { c });
            return c;
        }

        internal static void Wake(GameObject g)
        {
            if (!building && InScene(g))
                WakeAll(Tree(g).SelectMany(o => o.components).Where(c => !c.awoken).ToList());
        }

        private static void WakeAll(List<Component> components)
        {
            foreach (var c in components)
            {
                c.awoken = true;
                if (Method(c.GetType(), "Update") != null) updating.Add(c);
                starting.Add(c);
                Invoke(c, "Awake");
            }
            foreach (var c in components)
                Invoke(c, "OnEnable");
        }

        private static bool InScene(GameObject g)
        {
            while (g.transform.parent != null)
                g = g.transform.parent.gameObject;
            return !g.detached && !g.destroyed;
        }

        private static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var t in g.transform.children.ToArray())
                Kill(t.gameObject);
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            else roots.Remove(g);
        }

        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                Remap(c, map);
            Wake(copy);
            return copy;
        }

        private static GameObject Clone(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, active = g.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.localRotation = g.transform.localRotation;
            copy.transform.localScale = g.transform.localScale;
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (var c in g.components.Skip(1))
            {
                var clone = (Component)c.Clone();
                clone.go = copy;
                clone.awoken = clone.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in g.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        // Copied fields that point into the original point into the copy; lists are copied.
        private static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(c);
                    object mapped;
                    if (value is Object && map.TryGetValue(value, out mapped))
                        f.SetValue(c, mapped);
                    else if (value is Array || (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        var list = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                        for (var i = 0; i < list.Count; i++)
                            if (list[i] is Object && map.TryGetValue(list[i], out mapped))
                                list[i] = mapped;
                        f.SetValue(c, list);
                    }
                }
        }

        // Message methods are found as Unity finds them: the most derived declaration, private
        // ones too.
        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>
        /// Calls a message method if the component has one; an IEnumerator result is started as a
        /// coroutine, and an exception is printed to standard error, as Unity does.
        /// </summary>
        public static void Invoke(Component c, string methodName, object value = null)
        {
            var m = Method(c.GetType(), methodName);
            if (m == null) return;
            try
            {
                var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator && c is MonoBehaviour)
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        public static void Report(Exception e)
        {
            Console.Error.WriteLine(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Run(co);
            return co;
        }

        private static bool Ready(Coroutine co)
        {
            if (co.done) return false;
            // Here a coroutine ends only when its object is destroyed. Unity also stops an
            // object's coroutines when that object is deactivated.
            if (co.owner.go.destroyed)
            {
                co.done = true;
                return false;
            }
            if (co.frame >= frame) return false;
            return co.waitFor != null ? co.waitFor.done : now >= co.resumeAt - 1e-6;
        }

        private static void Run(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                co.done = true;
                return;
            }
            co.frame = frame;
            co.waitFor = co.routine.Current as Coroutine;
            var wait = co.routine.Current as WaitForSeconds;
            co.resumeAt = now + (wait == null ? 0 : wait.seconds);
        }
    }
}
