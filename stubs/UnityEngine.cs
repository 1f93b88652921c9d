// Stand-in for UnityEngine, not the engine: objects with components, the fixed step, asset bundles
// read as lists of asset paths, and the few value types and helpers that the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        /// <summary>
        /// Destruction takes effect at once here, removing a component from both lists immediately;
        /// Unity delays the actual destruction until after the current update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components.ToArray()) Destroy(component);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                Engine.components.Remove(component);
            }
        }

        /// <summary>
        /// Only components in the engine list are searched, so asking for GameObject or another
        /// non-component type gives an empty array here, unlike Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.components.OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();

        public GameObject() { }

        public GameObject(string name) { this.name = name; }

        /// <summary>Awake runs at once; Start waits for the next fixed step.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            Engine.components.Add(component);
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>The stand-in has no child objects, so this is the object's own components.</summary>
        public T[] GetComponentsInChildren<T>() => GetComponents<T>();
    }

    /// <summary>
    /// Transform is a plain class in this stub, not a Component attached to the object as in Unity,
    /// so it has no gameObject and GetComponent never finds it.
    /// </summary>
    public class Transform
    {
        public Vector3 position;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    /// <summary>
    /// The stand-in's player loop: each live component's Start runs once, before its first
    /// FixedUpdate, and each fixed step is Time.fixedDeltaTime long.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void StartPending()
        {
            foreach (Component component in components.ToArray())
            {
                if (component && started.Add(component)) Call(component, "Start");
            }
        }

        public static void FixedStep()
        {
            StartPending();
            foreach (Component component in components.ToArray())
            {
                if (component) Call(component, "FixedUpdate");
            }
        }

        internal static void Call(Component component, string method)
        {
            Type type = component.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, method)] = info;
            }
            try
            {
                info?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Reads a bundle that lists its asset paths one a line; each asset is blank.</summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            AssetBundle bundle = new AssetBundle();
            using (StreamReader reader = new StreamReader(stream))
            {
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    if (line.Trim() != "") bundle.assets[line.Trim()] = null;
                }
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object, new()
        {
            if (!assets.TryGetValue(name, out Object asset)) return null;
            if (asset == null) assets[name] = asset = new T { name = name };
            return (T)asset;
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only the event is raised and the process keeps running, unlike a Unity player, which
        /// shuts down after quitting.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        /// <summary>Never gives max itself, so a roll below max always passes.</summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct LayerMask { }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        /// <summary>The example is the server.</summary>
        public static bool active => true;
    }
}
