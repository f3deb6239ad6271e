// Stand-in for the Unity engine: the host driver. Host is not Unity API: a host program or a test
// steps frames with it and holds the device settings that the engine would read from the device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "apk");
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        /// <summary>"wifi", "mobile" or "none".</summary>
        public static string NetworkType = "wifi";
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static Vector3 MousePosition;
        public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Every call that reached the Java side of the Android bridge, as "name(arg1, arg2)".</summary>
        public static readonly List<string> AndroidCalls = new List<string>();
        /// <summary>Every Debug line, as "LOG: ...", "WARN: ..." or "ERROR: ...".</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Every Graphics.Blit of the run.</summary>
        public static readonly List<Blit> Blits = new List<Blit>();

        public struct Blit
        {
            public Texture source;
            public RenderTexture destination;
            public Material material;
            public int pass;
        }

        internal struct PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, animators, LateUpdate, rendering, end of frame.</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = deltaTime;
            Time.s_DeltaTime = deltaTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.m_Started && IsLive(mb, false))
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in Behaviours())
                if (IsLive(mb))
                    Call(mb, "Update");

            RunCoroutines(false);
            foreach (PendingInvoke inv in s_Invokes.ToArray())
                if (inv.due <= Time.time)
                {
                    s_Invokes.Remove(inv);
                    if (!inv.target.m_Destroyed)
                        Call(inv.target, inv.method);
                }
            foreach (GameObject go in s_Objects.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Animator && ((Animator)c).enabled && go.activeInHierarchy)
                        ((Animator)c).Advance(Time.deltaTime);

            foreach (MonoBehaviour mb in Behaviours())
                if (IsLive(mb))
                    Call(mb, "LateUpdate");

            // Each camera's behaviours get OnRenderImage with a new RenderTexture of the host
            // screen size as the source and null as the destination, while Unity passes the
            // camera's rendered image as the source.
            foreach (Camera cam in Camera.allCameras)
            {
                RenderTexture target = new RenderTexture(ScreenWidth, ScreenHeight, 24);
                foreach (Component c in cam.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour && IsLive((MonoBehaviour)c))
                        Call((MonoBehaviour)c, "OnRenderImage", new object[] { target, null });
            }
            RunCoroutines(true);

            Object[] pending = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (Object o in pending)
                DestroyNow(o);
            KeysUp.Clear();
        }

        public static void Steps(int frames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames; i++)
                Step(deltaTime);
        }

        /// <summary>Steps frames, sleeping a little between them, until done() or the real-time limit.</summary>
        public static bool RunUntil(Func<bool> done, float seconds = 10f)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end)
                    return false;
                Step();
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Like loading an empty scene: every object not kept by DontDestroyOnLoad goes at once.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy)
                    DestroyNow(go);
            s_PendingDestroy.Clear();
            KeysUp.Clear();
            Time.timeScale = 1f;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects.ToArray())
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour)
                        list.Add((MonoBehaviour)c);
            return list;
        }

        static bool IsLive(MonoBehaviour mb, bool started = true)
        {
            return !mb.m_Destroyed && mb.m_Awoken && mb.m_Started == started && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.done || c.owner.m_Destroyed || !c.owner.m_GameObject.activeInHierarchy)
                {
                    s_Coroutines.Remove(c);
                    continue;
                }
                if ((c.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || c.frame != Time.frameCount) && c.Ready())
                    c.Advance();
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out found))
                    return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo zero = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name)
                    {
                        int n = m.GetParameters().Length;
                        if (n == argCount)
                            found = m;
                        else if (n == 0)
                            zero = m;
                    }
                if (found == null)
                    found = zero;
            }
            lock (s_Methods)
                s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name; false when the behaviour has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            return Call(mb, name, new object[] { arg });
        }

        internal static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
                m = FindMethod(mb.GetType(), name, 1);
            if (m == null)
                return false;
            int n = m.GetParameters().Length;
            object[] pass = new object[n];
            Array.Copy(args, pass, Math.Min(n, args.Length));
            try
            {
                object result = m.Invoke(mb, pass);
                if (result is IEnumerator)
                    mb.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                Call(mb, "OnEnable");
        }

        /// <summary>Sends Awake/OnEnable or OnDisable through a subtree whose activeInHierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!go.m_InScene)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                    continue;
                if (nowActive)
                    Wake(mb);
                else if (mb.m_Awoken && mb.m_Enabled)
                {
                    Call(mb, "OnDisable");
                    foreach (Coroutine co in s_Coroutines)
                        if (co.owner == mb)
                            co.done = true;
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.m_Active)
                    ActivationChanged(child.gameObject, nowActive);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.m_Components.ToArray())
                    DestroyComponent(c, active);
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                s_Objects.Remove(go);
                go.m_Destroyed = true;
            }
            else if (comp is Transform)
                return;
            else if (comp != null)
            {
                DestroyComponent(comp, comp.m_GameObject.activeInHierarchy);
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else
                obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_Awoken)
            {
                if (active && mb.m_Enabled)
                    Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.m_Destroyed = true;
        }

        internal static void Write(string line)
        {
            lock (Log)
            {
                Log.Add(line);
                Console.WriteLine(line);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal bool done;
        internal int frame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>
        /// A yielded WWW waits for isDone and a yielded Coroutine waits until it finishes. Any
        /// other yielded value resumes on the next frame, apart from WaitForEndOfFrame, which
        /// RunCoroutines holds for the end of the frame. Unity would hold a WaitForSeconds until
        /// its time has passed.
        /// </summary>
        internal bool Ready()
        {
            if (wait is WWW)
                return ((WWW)wait).isDone;
            if (wait is Coroutine)
                return ((Coroutine)wait).done;
            return true;
        }

        internal void Advance()
        {
            wait = null;
            frame = Time.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    stack.Push((IEnumerator)top.Current);
                    continue;
                }
                wait = top.Current;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Always true at once, while in Unity an operation such as a scene or asset load reports
        /// false until it has finished.
        /// </summary>
        public bool isDone { get { return true; } }
    }
}
