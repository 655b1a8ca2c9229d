// Stand-in for the Unity player loop, with the few host calls that a scene file and the editor
// would otherwise make (run frames, set serialized fields, make prefabs, reset the world).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        internal static bool inFrame;
        internal static int frameCount;
        internal static event Action frameEnd;

        // ---- Host calls ----

        /// <summary>Runs one frame of dt unscaled seconds.</summary>
        public static void Frame(float dt = 0.02f)
        {
            inFrame = true;
            frameCount++;
            foreach (var go in SceneObjects()) Wake(go);
            ForEach(c => !c.started && c.awoken, c => { c.started = true; Send(c, "Start"); });

            Time.Advance(dt);
            while (Time.fixedPending >= Time.fixedDeltaTime)
            {
                Time.fixedPending -= Time.fixedDeltaTime;
                ForEach(c => c.started, c => Send(c, "FixedUpdate"));
                Physics.CheckTriggers();
            }
            ForEach(c => c.started, c => Send(c, "Update"));
            foreach (var co in coroutines.ToArray()) co.Step();
            ForEach(c => c.started, c => Send(c, "LateUpdate"));

            foreach (var entry in destroys.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroys.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            if (frameEnd != null) frameEnd();
            Input.EndFrame();
            inFrame = false;
            SceneManagement.SceneManager.EndFrame();
        }

        /// <summary>Runs frames of dt unscaled seconds until the given time has passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        /// <summary>Sets a field by name as a scene file would, private [SerializeField] ones too.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Instance | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Takes an object out of the scene, as a prefab asset: no messages, not found.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null);
            MoveToScene(go, false);
            return go;
        }

        /// <summary>Unloads every object of the scene and sets time back, as at a fresh start.</summary>
        public static void Reset()
        {
            UnloadScene();
            Time.Reset();
            AudioListener.volume = 1;
        }

        // ---- Lifecycle ----

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return scene.Where(g => !g.destroyed).ToArray();
        }

        internal static void MoveToScene(GameObject go, bool inScene)
        {
            go.inScene = inScene;
            if (inScene) scene.Add(go);
            else scene.Remove(go);
            foreach (var child in go.transform.children) MoveToScene(child.gameObject, inScene);
        }

        internal static void UnloadScene()
        {
            foreach (var go in SceneObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
            scene.Clear();
            destroys.Clear();
            coroutines.Clear();
            Physics.Clear();
        }

        private static void ForEach(Func<Component, bool> when, Action<Component> action)
        {
            foreach (var go in SceneObjects())
            {
                foreach (var c in go.components.ToArray())
                {
                    if (go.activeInHierarchy && c.isEnabled && !c.destroyed && !go.destroyed && when(c)) action(c);
                }
            }
        }

        /// <summary>Awake and OnEnable for what is active; during a frame only, as Unity does at load.</summary>
        internal static void Wake(GameObject go)
        {
            // A call outside a frame does nothing, so objects made before the first Frame get
            // Awake and OnEnable at its start, unlike Unity, where AddComponent on an active
            // object calls Awake at once.
            if (!inFrame || !go.inScene || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                if (c.isEnabled && !c.enabledCalled && go.activeInHierarchy)
                {
                    c.enabledCalled = true;
                    Send(c, "OnEnable");
                }
            }
            foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Disable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Disable(c);
            foreach (var child in go.transform.children.ToArray()) Disable(child.gameObject);
            coroutines.RemoveAll(co => co.owner.gameObject == go);
        }

        internal static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.SetParent(null);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                scene.Remove(go);
                return;
            }
            var component = (Component)obj;
            Disable(component);
            if (component.awoken) Send(component, "OnDestroy");
            component.destroyed = true;
            coroutines.RemoveAll(co => co.owner == component);
            if (!(component is Transform)) component.gameObject.components.Remove(component);
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            var type = c.GetType();
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(Instance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (arg == null ? 0 : 1));
                }
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(c, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception in a message and goes on with the next one.
                Debug.LogError(e.InnerException);
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(co => co.owner == owner);
        }

        internal static void EndCoroutine(Coroutine co)
        {
            coroutines.Remove(co);
        }

        // ---- Serializer ----

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            // The stand-ins' own state is copied whole; the game's only where Unity serializes it.
            return f.DeclaringType.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Instance | BindingFlags.DeclaredOnly)) yield return f;
            }
        }

        /// <summary>Unity's serializer never leaves a serialized list, array or string null.</summary>
        internal static void FillSerialized(Component c)
        {
            foreach (var f in Fields(c.GetType()).Where(IsSerialized))
            {
                if (f.GetValue(c) != null) continue;
                var type = f.FieldType;
                if (type == typeof(string)) f.SetValue(c, "");
                else if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(type));
            }
        }

        /// <summary>Copies a hierarchy; references inside it point at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<object, object>>();
            Prepare(original, map, pairs);
            foreach (var pair in pairs)
            {
                foreach (var f in Fields(pair.Key.GetType()).Where(IsSerialized))
                {
                    f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                }
            }
            var clone = (GameObject)map[original];
            clone.name = original.name + "(Clone)";
            clone.transform.Set("parentTransform", null);
            MoveToScene(clone, true);
            return clone;
        }

        private static void Prepare(GameObject go, Dictionary<object, object> map, List<KeyValuePair<object, object>> pairs)
        {
            var copy = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
            map[go] = copy;
            pairs.Add(new KeyValuePair<object, object>(go, copy));
            foreach (var c in go.components)
            {
                var cc = Activator.CreateInstance(c.GetType(), true);
                map[c] = cc;
                pairs.Add(new KeyValuePair<object, object>(c, cc));
            }
            foreach (var child in go.transform.children) Prepare(child.gameObject, map, pairs);
        }

        private static object Map(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null) return null;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private float resumeTime;
        private int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            if (lastFrame == Engine.frameCount || Time.time < resumeTime) return;
            lastFrame = Engine.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                Engine.EndCoroutine(this);
                return;
            }
            // Anything yielded other than WaitForSeconds, a nested Coroutine included, resumes on
            // the next frame here, unlike Unity, where yielding a Coroutine waits for it to
            // finish.
            var wait = routine.Current as WaitForSeconds;
            resumeTime = wait != null ? Time.time + wait.seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
