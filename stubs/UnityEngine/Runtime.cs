// Stand-in for the Unity engine: time, application, screen, input, logging, downloads and the Android bridge.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_DeltaTime, s_UnscaledDeltaTime, s_Time;
        internal static int s_FrameCount;
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float time { get { return s_Time; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale = 1f;
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static string dataPath { get { return Host.DataPath; } }
        public static RuntimePlatform platform { get { return Host.Platform; } }

        public static NetworkReachability internetReachability
        {
            get
            {
                if (Host.NetworkType == "none")
                    return NetworkReachability.NotReachable;
                return Host.NetworkType == "wifi" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.ReachableViaCarrierDataNetwork;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
        }
    }

    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.MousePosition; } }
        public static bool GetKeyUp(KeyCode key) { return Host.KeysUp.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Write("LOG: " + message); }
        public static void LogWarning(object message) { Host.Write("WARN: " + message); }
        public static void LogError(object message) { Host.Write("ERROR: " + message); }
        public static void LogException(Exception exception) { Host.Write("ERROR: " + exception); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { "", ".txt", ".bytes", ".cfg", ".json", ".csv" };

        /// <summary>A .prefab gives a prefab GameObject, a .shader a Shader, a .png a Texture2D, other files a TextAsset.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Host.ResourcesPath, path);
            Object asset;
            if (s_Loaded.TryGetValue(file, out asset) && asset)
                return asset;
            if (File.Exists(file + ".prefab"))
                asset = PrefabLoader.Load(file + ".prefab");
            else if (File.Exists(file + ".shader"))
                asset = new Shader { name = path };
            else if (File.Exists(file + ".png"))
                asset = new Texture2D(1, 1) { name = path };
            else
            {
                string text = s_TextExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text == null)
                    return null;
                asset = new TextAsset(File.ReadAllBytes(text)) { name = Path.GetFileName(path) };
            }
            s_Loaded[file] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    /// <summary>http(s) through HttpClient, file://, and jar:file://&lt;apk&gt;!/&lt;entry&gt; read from the APK folder.</summary>
    public class WWW
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly Task<byte[]> m_Task;

        public WWW(string url)
        {
            m_Task = Task.Run(() => Fetch(url));
        }

        static async Task<byte[]> Fetch(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                string[] parts = url.Substring("jar:file://".Length).Split(new[] { "!/" }, 2, StringSplitOptions.None);
                return File.ReadAllBytes(Path.Combine(parts[0], parts[1]));
            }
            if (url.StartsWith("file://"))
                return File.ReadAllBytes(url.Substring("file://".Length));
            using (HttpResponseMessage response = await s_Client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }

        public string error
        {
            get { return m_Task.IsFaulted ? m_Task.Exception.InnerException.Message : null; }
        }

        public byte[] bytes { get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    /// <summary>
    /// The Java side of the channel SDK is not rebuilt: each call is logged in Host.AndroidCalls and gives
    /// the type's default, except what the device itself answers.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;
        static int s_CopiedCount;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            string line = methodName + "(" + string.Join(", ", args.Select(a => a is byte[] ? "byte[" + ((byte[])a).Length + "]" : Convert.ToString(a))) + ")";
            lock (Host.AndroidCalls)
                Host.AndroidCalls.Add(line);
            if (m_ClassName != "currentActivity")
                return default(T);
            switch (methodName)
            {
                case "getSDCardFreeSize":
                    Directory.CreateDirectory(Host.PersistentDataPath);
                    return (T)(object)(new DriveInfo(Path.GetFullPath(Host.PersistentDataPath)).AvailableFreeSpace / (1024 * 1024));
                case "copyFile":
                    s_CopiedCount = CopyFolder(Path.Combine(Host.DataPath, "assets", (string)args[0]), (string)args[1]);
                    return default(T);
                case "isCopying":
                    return (T)(object)false;
                case "getCurrentCount":
                    return (T)(object)(long)s_CopiedCount;
                case "GetNetType":
                    return (T)(object)Host.NetworkType;
                case "ProcessDecrypt":
                    return (T)args[0];
            }
            return default(T);
        }

        static int CopyFolder(string from, string to)
        {
            int count = 0;
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
                count++;
            }
            foreach (string dir in Directory.GetDirectories(from))
                count += CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
            return count;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("currentActivity");
            return default(T);
        }
    }
}
