// Stand-in for the Unity engine: only the members the scripts, the example and the tests call, and
// the engine's own part that they rely on (Engine: load methods and frames).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Unity runs these methods at set points in startup, by default after the first scene
        /// loads; here every such static method runs at once when Load is called, in reflection
        /// order.
        /// </summary>
        public static void Load(Assembly scripts)
        {
            foreach (var type in scripts.GetTypes())
            {
                foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                        method.Invoke(null, null);
                }
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            LowLevel.PlayerLoop.Run(LowLevel.PlayerLoop.current);
            // Unity may call OnGUI several times a frame, once per GUI event; this stub calls it
            // exactly once.
            MonoBehaviour.SendToLive("OnGUI");
        }
    }

    public class MonoBehaviour
    {
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

        public MonoBehaviour()
        {
            live.Add(this);
        }

        internal static void SendToLive(string message)
        {
            foreach (var behaviour in live.ToList())
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }

    public class ScriptableObject
    {
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
    }

    public record struct Rect(float x, float y, float width, float height);

    public enum TextureFormat
    {
        ARGB32
    }

    public class Texture2D
    {
        readonly int width;
        internal readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public static class GUI
    {
        // The renderer's stand-in: tells what it draws.
        public static void DrawTexture(Rect position, Texture2D image)
        {
            Debug.Log("DrawTexture " + position + " " + string.Join(", ", image.pixels.Distinct()));
        }
    }

    public static class ColorUtility
    {
        /// <summary>
        /// Only text starting with '#' is read as hex here; Unity also accepts color names such as
        /// red, which this stub rejects.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            string hex = htmlString.StartsWith("#") ? htmlString.Substring(1) : "";
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => $"{c}{c}"));
            if (hex.Length == 6)
                hex += "ff";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, null, out uint value))
                return false;
            color = new Color((value >> 24) / 255f, (value >> 16 & 255) / 255f, (value >> 8 & 255) / 255f, (value & 255) / 255f);
            return true;
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static int captureFramerate { get; set; }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        WebGLPlayer
    }

    public static class Application
    {
        // The host's setting.
        public static RuntimePlatform platform { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    public class InspectorNameAttribute : Attribute
    {
        public InspectorNameAttribute(string displayName)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(int buildIndex);

    public static class SceneManager
    {
        static Scene active;

        /// <summary>
        /// Unity finishes the load in the next frame; this stub makes the scene active at once.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            active = new Scene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}

namespace UnityEngine.LowLevel
{
    public struct PlayerLoopSystem
    {
        public delegate void UpdateFunction();

        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public UpdateFunction updateDelegate;
        public IntPtr updateFunction;
    }

    public static class PlayerLoop
    {
        // The engine's own script update, reached as native code is: through a slot holding its pointer.
        static readonly PlayerLoopSystem.UpdateFunction scriptRunBehaviourUpdate = () => MonoBehaviour.SendToLive("Update");
        static readonly IntPtr scriptRunBehaviourUpdateSlot = Marshal.AllocHGlobal(IntPtr.Size);
        internal static PlayerLoopSystem current = GetDefaultPlayerLoop();

        /// <summary>
        /// Unity's default loop has many phases and systems; this one holds only Update with its
        /// script-update child.
        /// </summary>
        public static PlayerLoopSystem GetDefaultPlayerLoop()
        {
            Marshal.WriteIntPtr(scriptRunBehaviourUpdateSlot, Marshal.GetFunctionPointerForDelegate(scriptRunBehaviourUpdate));
            var scripts = new PlayerLoopSystem { type = typeof(UnityEngine.PlayerLoop.Update.ScriptRunBehaviourUpdate), updateFunction = scriptRunBehaviourUpdateSlot };
            var update = new PlayerLoopSystem { type = typeof(UnityEngine.PlayerLoop.Update), subSystemList = new[] { scripts } };
            return new PlayerLoopSystem { subSystemList = new[] { update } };
        }

        public static void SetPlayerLoop(PlayerLoopSystem loop)
        {
            current = loop;
        }

        internal static void Run(PlayerLoopSystem system)
        {
            if (system.updateDelegate != null)
                system.updateDelegate();
            else if (system.updateFunction != IntPtr.Zero)
                Marshal.GetDelegateForFunctionPointer<PlayerLoopSystem.UpdateFunction>(Marshal.ReadIntPtr(system.updateFunction))();
            foreach (var subSystem in system.subSystemList ?? Array.Empty<PlayerLoopSystem>())
                Run(subSystem);
        }
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct Update
    {
        public struct ScriptRunBehaviourUpdate
        {
        }
    }
}

namespace UnityEngine.Bindings
{
    // Only so that the namespace the scripts import exists.
    internal class NamespaceMarker
    {
    }
}
