// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, the frame loop and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.SimpleAndroidNotifications;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        int id = nextId++;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return id; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        /// <summary>Marks the object for removal at the end of the frame; until then it stays in place.</summary>
        public static void Destroy(Object obj) { if (obj) Host.destroyQueue.Add(obj); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        /// <summary>Deep copy of a GameObject (or of a component's GameObject) with its children and components;
        /// references inside the copied tree point at the copies.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            bool loading = Host.Loading;
            Host.Loading = true;
            GameObject copy = CloneTree(source, parent, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(o is Transform)) Remap(c, map);
            }
            Host.Loading = loading;
            if (!loading && copy.activeInHierarchy) Host.Activate(copy);
            return original is GameObject ? copy as T : map[original] as T;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : null);
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            Transform st = source.transform, t = go.transform;
            if (st is RectTransform srt) ((RectTransform)t).sizeDelta = srt.sizeDelta;
            t.SetParent(parent, false);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones too, and the
                // clone shares any array or list with the original; Unity's Instantiate copies
                // only serialized fields, so its clone gets its own arrays and lists and default
                // values elsewhere.
                var clone = (Component)c.MemberwiseClone();
                clone.id = nextId++;
                clone.awoken = false;
                if (clone is MonoBehaviour mb) mb.started = false;
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.gameObject, t, map);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object v && map.TryGetValue(v, out Object m))
                    {
                        f.SetValue(c, m);
                    }
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>Every live GameObject in creation order (the physics and the host scan it).</summary>
        public static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] componentTypes)
        {
            this.name = name;
            Attach(componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            All.Add(this);
            foreach (Type t in componentTypes)
            {
                if (t != null && t != typeof(RectTransform)) AddComponent(t);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (Host.Loading) return;
            if (!was && activeInHierarchy) Host.Activate(this);
            else if (was && !activeInHierarchy) Host.Deactivate(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform && components.Count > 0) components[0] = c;
            else components.Add(c);
            if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (!Host.Loading && activeInHierarchy && c is MonoBehaviour mb) Host.Wake(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>Calls the method of that name (any visibility, no parameter or one) on every MonoBehaviour here.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Messages reach scripts even on an inactive object, and a name with no receiving
            // method is skipped silently; Unity sends no message to an inactive object and by
            // default logs an error when nothing receives it.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Call(mb, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && awoken && gameObject.activeInHierarchy && !Host.Loading)
                {
                    Host.Call(mb, value ? "OnEnable" : "OnDisable", null);
                    if (value) Host.pendingStart.Add(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing checks that the object is active, unlike Unity, which refuses with an error
            // to start a coroutine on an inactive GameObject.
            var co = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(co);
            Host.Advance(co);
            return co;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            // A move that changes activeInHierarchy sends no OnEnable or OnDisable in this stub,
            // while Unity sends them when reparenting activates or deactivates the object.
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Mul(parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Mul(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // anchoredPosition is just localPosition here; in Unity it is measured from the anchor
            // reference point, so the two agree only when that point sits at the parent's pivot.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The rect is always centred and sized by sizeDelta alone, which matches Unity only when
        /// the pivot is in the middle and the anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDelta;
        public static float timeScale = 1f;
        public static float time;
        public static int frameCount;
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; } }
        public static float unscaledDeltaTime { get { return frameDelta; } }
    }

    /// <summary>
    /// The host's side of the engine: a fresh world, the scene start (Awake and OnEnable), frames of
    /// 1/30 s and the application messages.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>While true, new objects and components get no Awake or OnEnable (a scene being built).</summary>
        public static bool Loading;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        public static void NewWorld()
        {
            foreach (GameObject go in GameObject.All) go.destroyed = true;
            GameObject.All.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Errors.Clear();
            Time.timeScale = 1f;
            Time.time = fixedTime = 0;
            Time.frameCount = 0;
            Input.Reset();
            UnityEngine.EventSystems.EventSystem.pointerOverUI = false;
            Application.quitRequested = false;
            Physics2D.ResetWorld();
            LeanTween.Reset();
            NotificationManager.Reset();
            Loading = true;
        }

        /// <summary>Ends the scene's loading: Awake and OnEnable for everything active, in creation order.</summary>
        public static void StartScene()
        {
            Loading = false;
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable", null);
                if (!mb.started) pendingStart.Add(mb);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
            }
            coroutines.RemoveAll(c => c.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>Sends an application message (OnApplicationFocus, OnApplicationPause) to every active script.</summary>
        public static void Send(string message, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (Live(mb)) Call(mb, message, value);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.frameDelta = FrameTime;
            Time.frameCount++;
            Time.time += Time.deltaTime;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour mb in behaviours.ToList())
                {
                    if (mb.started && Live(mb)) Call(mb, "FixedUpdate", null);
                }
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started && Live(mb)) Call(mb, "Update", null);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime) Advance(co);
            }
            // No LateUpdate is called in this stub's frame, unlike Unity, which calls it after
            // Update and the resumed coroutines.
            LeanTween.Update(Time.unscaledDeltaTime);
            foreach (Object o in destroyQueue.ToList()) Remove(o);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour mb = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
        }

        internal static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds is understood: any other yielded value, a nested Coroutine
            // included, resumes on the next frame, whereas Unity waits for a yielded coroutine to
            // finish.
            co.resumeTime = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        /// <summary>
        /// Destroying sends neither OnDisable nor OnDestroy to the scripts, while Unity calls
        /// OnDestroy and, for an enabled script on an active object, OnDisable first.
        /// </summary>
        static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Remove(child.gameObject);
                go.transform.SetParent(null, false);
                GameObject.All.Remove(go);
                foreach (Component c in go.components) Remove(c);
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    behaviours.Remove(mb);
                    coroutines.RemoveAll(co => co.owner == mb);
                }
            }
            o.destroyed = true;
        }

        /// <summary>Invokes a message method found by name, as the engine does; an exception is reported and the frame goes on.</summary>
        internal static void Call(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            methods[(type, name)] = m;
            return m;
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }
}
