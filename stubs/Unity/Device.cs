// Stand-in for UnityEngine's device parts (Screen, Display, Input, SystemInfo, the Android bridge, Rigidbody2D): this machine's values, state a test can set.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
    }

    /// <summary>The machine has no screen: the main display reports a fixed 1920x1080.</summary>
    public class Display
    {
        public static Display main { get; } = new Display();

        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class Screen
    {
        /// <summary>Setting it turns the "device" at once; the app starts in portrait.</summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        public static int width { get; private set; } = Display.main.systemWidth;
        public static int height { get; private set; } = Display.main.systemHeight;

        /// <summary>
        /// The fullscreen flag is ignored in this stub, while Unity applies it along with the new
        /// size.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset() => orientation = ScreenOrientation.Portrait;
    }

    /// <summary>No real input: what a test sets holds for the whole of the next frame, as a press does in Unity.</summary>
    public static class Input
    {
        static KeyCode keyDown;
        static string buttonDown;
        static Vector2 scrollDelta;
        static int keyFrame = -1, buttonFrame = -1, scrollFrame = -1;

        public static Vector2 mouseScrollDelta => Time.frameCount == scrollFrame ? scrollDelta : Vector2.zero;

        public static bool GetKeyDown(KeyCode key) => Time.frameCount == keyFrame && keyDown == key;

        public static bool GetButtonDown(string buttonName) => Time.frameCount == buttonFrame && buttonDown == buttonName;

        internal static void Reset() => keyFrame = buttonFrame = scrollFrame = -1;

        public static void SetKeyDown(KeyCode key)
        {
            keyDown = key;
            keyFrame = Time.frameCount + 1;
        }

        public static void SetButtonDown(string buttonName)
        {
            buttonDown = buttonName;
            buttonFrame = Time.frameCount + 1;
        }

        public static void SetMouseScrollDelta(Vector2 delta)
        {
            scrollDelta = delta;
            scrollFrame = Time.frameCount + 1;
        }
    }

    public static class SystemInfo
    {
        public static string unsupportedIdentifier => "n/a";

        /// <summary>A hash of this machine's id, stable across runs.</summary>
        public static string deviceUniqueIdentifier { get; } = Hash(ReadOr("/etc/machine-id", Environment.MachineName));

        public static string deviceModel { get; } = ReadOr("/sys/class/dmi/id/product_name", Environment.MachineName);

        public static string operatingSystem => RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture;

        public static string deviceName => Environment.MachineName;

        /// <summary>This machine's memory in megabytes.</summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);

        /// <summary>
        /// A fixed text in this stub, unlike Unity, which names the graphics API and driver in use.
        /// </summary>
        public static string graphicsDeviceVersion => "none (nothing is drawn)";

        static string ReadOr(string path, string fallback)
        {
            try
            {
                string s = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                return s.Length > 0 ? s : fallback;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        static string Hash(string s) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
    }

    /// <summary>There is no Java VM here: every call is logged and answers a default; object answers are fresh stand-ins, so chains never throw.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("new " + GetType().Name + "(" + className + Args(args) + ")");
        }

        public void Call(string methodName, params object[] args) => Log("Call", methodName, args);

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Answer<ReturnType>("Call", methodName, args);

        public void CallStatic(string methodName, params object[] args) => Log("CallStatic", methodName, args);

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Answer<ReturnType>("CallStatic", methodName, args);

        public FieldType GetStatic<FieldType>(string fieldName) => Answer<FieldType>("GetStatic", fieldName, null);

        /// <summary>
        /// An empty body in this stub, unlike Unity, where Dispose frees the reference the object
        /// holds to its Java counterpart.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString() => className;

        void Log(string kind, string member, object[] args)
        {
            Debug.Log(className + "." + kind + " " + member + "(" + Args(args).TrimStart(',', ' ') + ")");
        }

        T Answer<T>(string kind, string member, object[] args)
        {
            Log(kind, member, args);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default;
        }

        static string Args(object[] args)
        {
            if (args == null || args.Length == 0) return "";
            return ", " + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString()));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public sealed class Rigidbody2D : Component
    {
        /// <summary>
        /// A plain field with nothing simulated behind it; in Unity bodyType is a property that
        /// changes how the physics engine moves the body.
        /// </summary>
        public RigidbodyType2D bodyType;
    }
}
