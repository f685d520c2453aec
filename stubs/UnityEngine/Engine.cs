// Stand-in for the rest of the Unity engine that the project calls (not the engine): logging,
// the application's folders, PlayerPrefs, JsonUtility, scenes and the device (Android calls,
// screen, network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Log calls print to the console and then reach Application.logMessageReceivedThreaded
    /// subscribers on the calling thread, PlayerPrefs and persistentDataPath sit under the working
    /// directory unless a caller moves them, Android calls are only recorded in
    /// AndroidJavaObject.calls, and a scene named to LoadScene is built later by
    /// PlayerLoop.RunFrame from the callback Register stored.
    /// </summary>
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string condition = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            Application.Raise(condition, Environment.StackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;

        static string mPersistentDataPath = Path.Combine(Environment.CurrentDirectory, "PersistentData");

        /// <summary>A folder under the working directory; a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(mPersistentDataPath); return mPersistentDataPath; }
            set { mPersistentDataPath = value; }
        }

        public static string streamingAssetsPath = Path.Combine(Environment.CurrentDirectory, "StreamingAssets");

        /// <summary>
        /// Always local-network reachability unless a caller assigns it, whereas Unity's is a
        /// read-only property that follows the device.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback callback = logMessageReceivedThreaded;
            if (callback != null) callback(condition, stackTrace, type);
        }

        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    /// <summary>Strings kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            lock (gate) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static void SetString(string key, string value) { lock (gate) Values[key] = value; }

        public static void DeleteAll() { lock (gate) Values.Clear(); }

        /// <summary>
        /// Values reach the file only through Save, whereas Unity also writes PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save() { lock (gate) File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings fieldsOnly = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        class FieldsOnly : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type type)
            {
                // Only public fields are written and read, so a private field marked
                // SerializeField, which Unity's JsonUtility includes, is skipped here.
                return type.GetFields().Cast<System.Reflection.MemberInfo>().ToList();
            }
        }

        /// <summary>Null for empty text; text that isn't JSON throws ArgumentException, as Unity's does.</summary>
        public static T FromJson<T>(string json)
        {
            try { return JsonConvert.DeserializeObject<T>(json, fieldsOnly); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        /// <summary>Public fields only, so a string or a number gives "{}".</summary>
        public static string ToJson(object obj)
        {
            if (obj == null || obj is string || obj.GetType().IsPrimitive) return "{}";
            return JsonConvert.SerializeObject(obj, fieldsOnly);
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)).Select(b => b.ToString("x2"))); }
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get
            {
                foreach (System.Net.IPAddress a in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
                {
                    if (a.AddressFamily == AddressFamily.InterNetwork) return a.ToString();
                }
                return "127.0.0.1";
            }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    /// <summary>A real ICMP echo on a background thread; time is -1 when no answer came.</summary>
    public sealed class Ping
    {
        volatile bool done;

        public Ping(string address)
        {
            new Thread(() =>
            {
                try
                {
                    PingReply reply = new System.Net.NetworkInformation.Ping().Send(address, 3000);
                    time = reply.Status == IPStatus.Success ? (int)reply.RoundtripTime : -1;
                }
                catch (Exception)
                {
                    time = -1;
                }
                done = true;
            }) { IsBackground = true }.Start();
        }

        public bool isDone { get { return done; } }
        public int time { get; private set; }
    }

    /// <summary>The Android side is the device: every call is printed and kept, and none answers.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        protected void Record(string method, object[] args)
        {
            string call = className + "." + method + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : Convert.ToString(a))) + ")";
            lock (calls) calls.Add(call);
            Console.WriteLine("[Android] " + call);
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        /// <summary>A device would release its reference to the Java object; this one holds none.</summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) where T : class
        {
            // Gives a recorder named after the field rather than the field's value, which Unity
            // reads from Java, and null for any T that isn't AndroidJavaObject or a type it
            // derives from.
            return new AndroidJavaObject(className + "." + fieldName) as T;
        }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
    }

    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static class QualitySettings
    {
        public static ColorSpace activeColorSpace = ColorSpace.Gamma;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pendingScene;

        /// <summary>The start registers how each scene is built (Unity reads them from the build).</summary>
        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        /// <summary>At the end of the frame the scene's objects go, but those kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName) { pendingScene = sceneName; }

        internal static void Build(string sceneName)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad) go.Destroy();
            }
            // An unregistered name throws KeyNotFoundException here, after the old scene's objects
            // are gone, whereas Unity logs an error and keeps the loaded scene.
            builders[sceneName]();
        }
    }
}
