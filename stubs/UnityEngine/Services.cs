// Stand-in for Unity's engine services (Time, Debug, Gizmos, Application, Screen, Input,
// PlayerPrefs) and the scene components that hold state only (Camera, Canvas, Light, Renderer,
// Animator, Terrain, RenderSettings). The setters that Unity leaves to its editor are host calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        internal static float unscaledTime { get; private set; }
        /// <summary>
        /// Fixed at 0.02 s in this stub; in Unity 0.02 s is only the default and the value can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get; set; } = 1;
        internal static float fixedPending;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            fixedPending += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = fixedPending = 0;
            timeScale = 1;
        }
    }

    public class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        // Editor-only drawing: there is no renderer here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class Application
    {
        public static string companyName { get; set; } = "";
        public static string productName { get; set; } = "";
        public static string bundleIdentifier { get; set; } = "";

        /// <summary>
        /// Only prints the URL in this stub, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Unity gives these two no setter.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum KeyCode
    {
        U = 117
    }

    public class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        /// <summary>Host call: the key counts as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }
    }

    public class PlayerPrefs
    {
        /// <summary>
        /// Stored as key=value lines in a text file beside the program and read in full on every
        /// call, unlike Unity's platform storage.
        /// </summary>
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, string> Load()
        {
            if (!File.Exists(file)) return new Dictionary<string, string>();
            return File.ReadAllLines(file).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Load().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value.ToString();
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float x = (pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float y = (pos.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial { get; set; }

        /// <summary>
        /// A box from the transform's position and world scale in this stub; Unity uses the
        /// world-space extent of the mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
    }

    public sealed class TerrainData : Object
    {
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public sealed class RenderSettings : Object
    {
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static Material skybox { get; set; }
    }

    public class AsyncOperation
    {
    }
}
