// Stand-in for the Unity engine's object model and frame loop: not Unity. It keeps a scene of
// GameObjects, sends the scripts their messages (Awake, OnEnable, Start, Update, OnGUI, OnDisable)
// from a frame loop that a host calls, and copies objects the way Instantiate does.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: scenes, resources, frames and output.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        public static readonly List<string> log = new List<string>();
        public static readonly List<System.Exception> errors = new List<System.Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static bool loading;
        static bool inFrame;
        static string pendingLevel;
        static readonly List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();

        /// <summary>A GameObject kept out of the scene: it gets no messages and Find doesn't see it.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            go.SetInScene(false);
            return go;
        }

        /// <summary>The live objects of the scene, in the order they were made.</summary>
        public static List<GameObject> sceneObjects
        {
            get { return objects.FindAll(go => !go.destroyed && go.inScene); }
        }

        public static void Print(string tag, string text)
        {
            string line = "[" + tag + "] " + text;
            System.Console.WriteLine(line);
            log.Add(line);
        }

        internal static void Error(System.Exception e)
        {
            errors.Add(e);
            Print("exception", e.GetType().Name + ": " + e.Message + " " + e.StackTrace);
        }

        /// <summary>One frame: Start for new behaviours, Update, OnGUI, then due destroys and a pending level load.</summary>
        public static void Step(float frameTime)
        {
            inFrame = true;
            Time.Advance(frameTime);
            GUILayout.drawn.Clear();
            Behaviour[] now = behaviours.ToArray();
            foreach (var b in now)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            // Only Start, Update and OnGUI are sent, so a script's FixedUpdate or LateUpdate never
            // runs, unlike Unity; OnGUI also comes once per frame here, where Unity calls it once
            // per GUI event, often several times a frame.
            foreach (var b in now)
                if (b.live && b.started) b.Send("Update");
            foreach (var b in now)
                if (b.live && b.started) b.Send("OnGUI");
            Input.EndFrame();
            GUILayout.clicked = null;
            foreach (var d in delayed.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    delayed.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(go => go.destroyed || !go.inScene);
            inFrame = false;
            if (pendingLevel != null) Load();
        }

        internal static void LoadLevel(string name)
        {
            pendingLevel = name;
            if (!inFrame) Load();
        }

        static void Load()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            delayed.Clear();
            Application.loadedLevelName = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) go.Refresh();
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            // With no delay the object is destroyed at once and compares equal to null right after
            // the call, unlike Unity, which holds the destruction until the current Update loop
            // ends.
            if (delay > 0) delayed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            else DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                go.destroyed = true;
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                // A live behaviour gets OnDisable through Refresh, but this removal sends no
                // OnDestroy, which Unity sends to each behaviour it destroys.
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                    if (c is Behaviour) ((Behaviour)c).Refresh();
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (comp != null)
            {
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                if (comp is Behaviour) ((Behaviour)comp).Refresh();
            }
            else obj.destroyed = true;
        }

        // Instantiate: copies the hierarchy, then the serialized fields of every component; a field that
        // points into the copied hierarchy points at the copy.
        internal static Object Clone(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (source == null) throw new System.ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.SetInScene(true);
            copy.Refresh();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, (Transform)System.Activator.CreateInstance(source.transform.GetType()));
            go.layer = source.layer;
            go.m_active = source.m_active;
            map[source] = go;
            foreach (var c in source.components)
            {
                Component made = c is Transform ? go.transform : (Component)System.Activator.CreateInstance(c.GetType());
                if (!(c is Transform)) go.Attach(made);
                map[c] = made;
            }
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.children.Add(go.transform);
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(System.NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || t.Assembly == typeof(Engine).Assembly) || !Serialized(f.FieldType))
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Serialized(System.Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            // A field of a plain class type, even one marked Serializable, is not copied and keeps
            // the clone's own initial value, unlike Unity, which copies such objects by value.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Engine).Assembly);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is System.Array)
            {
                var from = (System.Array)value;
                var to = System.Array.CreateInstance(from.GetType().GetElementType(), from.Length);
                for (int i = 0; i < from.Length; i++) to.SetValue(Remap(from.GetValue(i), map), i);
                return to;
            }
            if (value is IList)
            {
                var to = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) to.Add(Remap(item, map));
                return to;
            }
            return value;
        }
    }

    public class Object
    {
        [System.NonSerialized] internal bool destroyed;
        string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.Destroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original);
        }
    }

    public sealed class GameObject : Object
    {
        [System.NonSerialized] internal readonly List<Component> components = new List<Component>();
        [System.NonSerialized] internal bool inScene;
        internal bool m_active = true;
        public int layer;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Transform())
        {
            inScene = true;
            Engine.objects.Add(this);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
            Attach(transform);
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            components.Add(c);
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_active = value;
            Refresh();
        }

        public void SetActiveRecursively(bool state)
        {
            m_active = state;
            foreach (var child in transform.children) child.gameObject.SetActiveRecursively(state);
            Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (c is Transform)
            {
                // A RectTransform takes the Transform's place, as in Unity.
                var old = transform;
                var t = (Transform)(Component)c;
                components.Remove(old);
                components.Remove(t);
                components.Insert(0, t);
                t.localPosition = old.localPosition;
                t.m_parent = old.m_parent;
                if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = t;
                t.children.AddRange(old.children);
                foreach (var child in t.children) child.m_parent = t;
                transform = t;
            }
            if (c is Behaviour) ((Behaviour)(Component)c).Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            foreach (var c in components)
                if (c is T) found.Add((T)(object)c);
            foreach (var child in transform.children)
                if (child.gameObject.m_active) child.gameObject.Collect(found);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects)
                if (!go.destroyed && go.inScene && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        internal void SetInScene(bool value)
        {
            if (value && !inScene) Engine.objects.Add(this);
            inScene = value;
            foreach (var child in transform.children) child.gameObject.SetInScene(value);
        }

        internal void Refresh()
        {
            foreach (var c in components.ToArray())
                if (c is Behaviour) ((Behaviour)c).Refresh();
            foreach (var child in transform.children.ToArray()) child.gameObject.Refresh();
        }
    }

    public class Component : Object
    {
        [System.NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        [System.NonSerialized] internal bool awoken;
        [System.NonSerialized] internal bool started;
        [System.NonSerialized] internal bool live;

        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                Refresh();
            }
        }

        internal void Refresh()
        {
            bool active = !destroyed && gameObject.inScene && gameObject.activeInHierarchy && !Engine.loading;
            if (active && !awoken)
            {
                awoken = true;
                Engine.behaviours.Add(this);
                Send("Awake");
            }
            bool now = active && m_enabled && !destroyed;
            if (now != live)
            {
                live = now;
                Send(now ? "OnEnable" : "OnDisable");
            }
        }

        // A message is the parameterless method of that name on the class or a base class, private
        // ones included, the most derived first.
        internal void Send(string message)
        {
            MethodInfo method;
            string key = GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out method))
            {
                for (var t = GetType(); method == null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return;
            // A message declared as an IEnumerator is only created by this call, so none of its
            // body runs, whereas Unity runs such a Start as a coroutine.
            try { method.Invoke(this, null); }
            catch (TargetInvocationException e) { Engine.Error(e.InnerException); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        [System.NonSerialized] internal Transform m_parent;
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        // Position follows the parent chain; rotation and scale don't move children here.
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.inScene != gameObject.inScene) gameObject.SetInScene(p.gameObject.inScene);
            }
            if (worldPositionStays) position = world;
            gameObject.Refresh();
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // The stand-in's camera isn't rotated, so moving in its own space is moving in world space.
        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = Quaternion.Euler(localRotation.eulerAngles + eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis.normalized;
            Vector3 v = position - point;
            float rad = angle * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad), sin = Mathf.Sin(rad);
            position = point + v * cos + Vector3.Cross(k, v) * sin + k * (Vector3.Dot(k, v) * (1 - cos));
            Rotate(k * angle);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The rect is centred on the pivot, as Unity's is only for a pivot of (0.5, 0.5); a
            // sizeDelta of 100 by 100 gives x and y of -50.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }
}
