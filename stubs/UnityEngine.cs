// Stand-in for the Unity engine's core (UnityEngine): the members the scripts call, with a real
// scene, frames, messages, coroutines and circle triggers, and no rendering, sound or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

#pragma warning disable CS0660, CS0661
public class Object
{
    public string name;
    internal bool m_destroyed;

    private static bool Gone(Object o) => o is null || o.m_destroyed || o is Component { m_gameObject.m_destroyed: true };

    public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static implicit operator bool(Object o) => !Gone(o);

    /// <summary>
    /// Only a GameObject can be passed here, where Unity also destroys a single component or asset.
    /// </summary>
    public static void Destroy(Object obj) => EngineHost.s_toDestroy.Add((GameObject)obj);

    // Public fields are copied, pointing into the copy; event fields stay new.
    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        // The original must be a component here. The clone gets Awake at the next Frame call
        // rather than during Instantiate as in Unity, and its private serialized fields are not
        // copied.
        Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
        GameObject root = ((Component)(Object)original).gameObject;
        Copy(root, parent, copies);
        foreach ((Object from, Object to) in copies)
        {
            foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.FieldType.IsSubclassOf(typeof(UnityEventBase))))
            {
                object value = field.GetValue(from);
                field.SetValue(to, value is Object o && copies.ContainsKey(o) ? copies[o] : value);
            }
        }
        copies[root].name += "(Clone)";
        return (T)copies[original];
    }

    private static void Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
    {
        GameObject copy = new GameObject(original.name, original.transform.GetType()) { m_active = original.m_active };
        copy.transform.Attach(parent);
        copies[original] = copy;
        foreach (Component component in original.m_components)
        {
            copies[component] = component is Transform ? copy.transform : copy.Add(component.GetType());
        }
        foreach (Transform child in original.transform)
        {
            Copy(child.gameObject, copy.transform, copies);
        }
    }
}

public class GameObject : Object
{
    public int layer;
    public string tag;
    internal bool m_active = true;
    internal readonly List<Component> m_components = new List<Component>();

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        EngineHost.s_objects.Add(this);
        Add(components.FirstOrDefault(t => t.IsAssignableTo(typeof(Transform))) ?? typeof(Transform));
        foreach (Type type in components.Where(t => !t.IsAssignableTo(typeof(Transform))))
        {
            Add(type);
        }
    }

    public Transform transform => (Transform)m_components[0];
    public bool activeSelf => m_active;
    public bool activeInHierarchy => m_active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only the flag changes: no OnEnable or OnDisable is sent, and a first activation leaves Awake
    /// to the next Frame call, where Unity runs these at once.
    /// </summary>
    public void SetActive(bool value) => m_active = value;

    public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

    public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

    internal Component Add(Type type)
    {
        Component component = (Component)Activator.CreateInstance(type);
        component.m_gameObject = this;
        m_components.Add(component);
        return component;
    }
}

public class Component : Object
{
    internal GameObject m_gameObject;
    internal bool m_awoken;
    internal bool m_started;

    public GameObject gameObject => m_gameObject;
    public Transform transform => m_gameObject.transform;

    public T GetComponent<T>() => m_gameObject.GetComponent<T>();

    public T[] GetComponentsInChildren<T>() => m_gameObject.activeInHierarchy ? m_gameObject.m_components.OfType<T>().Concat(transform.m_children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray() : new T[0];
}

// Keeps its offset from its parent.
public class Transform : Component, IEnumerable
{
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Vector3 eulerAngles;
    internal readonly List<Transform> m_children = new List<Transform>();

    public Transform parent { get; private set; }

    public Vector3 position
    {
        // Ignores the parents' rotation and scale, which Unity applies to the offset.
        get => parent is null ? localPosition : parent.position + localPosition;
        set => localPosition = parent is null ? value : value - parent.position;
    }

    public void SetParent(Transform parent)
    {
        Vector3 world = position;
        Attach(parent);
        position = world;
    }

    public void SetAsLastSibling() => Attach(parent);

    public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

    internal void Attach(Transform parent)
    {
        this.parent?.m_children.Remove(this);
        this.parent = parent;
        parent?.m_children.Add(this);
    }
}

public class RectTransform : Transform
{
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        // Coroutines keep running while their owner's object is inactive, whereas Unity stops them
        // when the object is deactivated.
        Coroutine coroutine = new Coroutine { m_owner = this, m_routine = routine };
        EngineHost.s_coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }

    public void StopCoroutine(Coroutine coroutine) => EngineHost.s_coroutines.Remove(coroutine);
}

public class Coroutine
{
    internal MonoBehaviour m_owner;
    internal IEnumerator m_routine;
    internal int m_frame;
    internal double m_resumeAt;

    // Null waits a frame; WaitForSeconds its time, and at least a frame.
    internal void Step()
    {
        if (!m_routine.MoveNext())
        {
            EngineHost.s_coroutines.Remove(this);
        }
        m_frame = EngineHost.s_frame;
        // Any other yielded value, such as a nested coroutine, waits only a frame, where Unity
        // waits until it finishes.
        m_resumeAt = EngineHost.s_time + ((m_routine.Current as WaitForSeconds)?.seconds ?? 0);
    }
}

public record WaitForSeconds(float seconds);

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public class CreateAssetMenuAttribute : Attribute
{
    public string fileName;
    public string menuName;
}

public class Camera : Behaviour
{
    public float orthographicSize = 5;
    public Color backgroundColor;

    /// <summary>
    /// Throws when no enabled, active camera is tagged MainCamera, where Unity gives null.
    /// </summary>
    public static Camera main => EngineHost.s_objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).First(c => c.enabled);
}

public class SpriteRenderer : Behaviour
{
    public Color color = Color.white;
    public Sprite sprite;
}

public class Sprite : Object
{
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
}

public class Collider2D : Behaviour
{
    /// <summary>
    /// Every collider here acts as a trigger circle of this radius, whereas Unity sends trigger
    /// messages only when one side is a trigger and one has a Rigidbody2D.
    /// </summary>
    public float radius = 0.5f;
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
}

public class AudioClip : Object
{
    public float length;
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time => (float)EngineHost.s_time;
}

public enum KeyCode
{
    Backspace,
    LeftArrow,
    RightArrow,
    UpArrow,
    DownArrow,
}

public static class Input
{
    internal static KeyCode[] s_held;
    internal static KeyCode[] s_down;

    public static bool GetKey(KeyCode key) => s_held.Contains(key);

    public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
}

public static class Random
{
    internal static System.Random s_random;

    /// <summary>
    /// The generator is reseeded with 0 at each reset, so runs repeat, whereas Unity seeds it
    /// differently each run.
    /// </summary>
    public static int Range(int min, int max) => s_random.Next(min, max);

    public static float Range(float min, float max) => min + (float)s_random.NextDouble() * (max - min);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
}

public static class Debug
{
    /// <summary>
    /// Writes to standard error here, not to the Unity console.
    /// </summary>
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public record struct Vector3(float x, float y, float z = 0)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a * (1 - Mathf.Clamp(t, 0, 1)) + b * Mathf.Clamp(t, 0, 1);
}

public record struct Color(float r, float g, float b, float a = 1)
{
    public static Color white => new Color(1, 1, 1);
    public static Color black => new Color(0, 0, 0);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f);

    public static Color Lerp(Color x, Color y, float t)
    {
        t = Mathf.Clamp(t, 0, 1);
        return new Color(x.r * (1 - t) + y.r * t, x.g * (1 - t) + y.g * t, x.b * (1 - t) + y.b * t, x.a * (1 - t) + y.a * t);
    }
}

public static class EngineHost
{
    internal static readonly List<GameObject> s_objects = new List<GameObject>();
    internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
    internal static readonly List<GameObject> s_toDestroy = new List<GameObject>();
    internal static int s_frame;
    internal static double s_time;
    private static List<(Collider2D, Collider2D)> s_touching = new List<(Collider2D, Collider2D)>();

    static EngineHost() => Reset();

    public static void Frame(float deltaTime, KeyCode[] held, KeyCode[] down)
    {
        Time.deltaTime = deltaTime;
        (Input.s_held, Input.s_down) = (held, down);
        Each(c => !c.m_awoken, "Awake");
        Each(c => c.m_awoken && !c.m_started, "Start");
        Triggers();
        Each(c => c.m_started, "Update");
        foreach (Coroutine coroutine in s_coroutines.ToArray())
        {
            if (s_coroutines.Contains(coroutine) && coroutine.m_frame < s_frame && s_time + 1e-6 >= coroutine.m_resumeAt)
            {
                coroutine.Step();
            }
        }
        Each(c => c.m_started, "LateUpdate");
        while (s_toDestroy.Count > 0)
        {
            Kill(s_toDestroy[0]);
            s_toDestroy.RemoveAt(0);
        }
        s_frame++;
        s_time += deltaTime;
        Input.s_down = new KeyCode[0];
    }

    public static void Reset()
    {
        s_objects.ForEach(o => o.m_destroyed = true);
        s_objects.Clear();
        s_coroutines.Clear();
        s_toDestroy.Clear();
        s_touching.Clear();
        (s_frame, s_time, Random.s_random) = (0, 0, new System.Random(0));
        DarkTonic.MasterAudio.MasterAudio.Clear();
    }

    // Awake reaches every component; the other messages, enabled ones.
    private static void Each(Func<Component, bool> ready, string message)
    {
        foreach (Component c in s_objects.ToArray().SelectMany(o => o.m_components.ToArray()))
        {
            if (c && c.gameObject.activeInHierarchy && ready(c) && (message == "Awake" || c is not Behaviour { enabled: false }))
            {
                c.m_started = c.m_awoken;
                c.m_awoken = true;
                Send(c, message);
            }
        }
    }

    private static void Send(Component c, string message, params object[] args)
    {
        MethodInfo method = c is MonoBehaviour ? c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
        method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    // Colliders are circles. Exits go before enters, and only to a side still there.
    private static void Triggers()
    {
        Collider2D[] colliders = s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components.OfType<Collider2D>()).Where(c => c.m_awoken && c.enabled).ToArray();
        List<(Collider2D, Collider2D)> touching = colliders.SelectMany(a => colliders.Where(b => a != b && Touch(a, b)).Select(b => (a, b))).ToList();
        foreach ((Collider2D self, Collider2D other) in s_touching.Except(touching).Where(p => colliders.Contains(p.Item1)).Concat(touching.Except(s_touching)).ToArray())
        {
            self.gameObject.m_components.ToList().ForEach(c => Send(c, touching.Contains((self, other)) ? "OnTriggerEnter2D" : "OnTriggerExit2D", other));
        }
        s_touching = touching;
    }

    private static bool Touch(Collider2D a, Collider2D b)
    {
        Vector3 d = a.transform.position - b.transform.position;
        return d.x * d.x + d.y * d.y < (a.radius + b.radius) * (a.radius + b.radius);
    }

    private static void Kill(GameObject gameObject)
    {
        if (gameObject.m_destroyed)
        {
            return;
        }
        foreach (Transform child in gameObject.transform)
        {
            Kill(child.gameObject);
        }
        gameObject.m_components.Where(c => c.m_awoken).ToList().ForEach(c => Send(c, "OnDestroy"));
        gameObject.m_destroyed = true;
        gameObject.transform.Attach(null);
        s_objects.Remove(gameObject);
        s_coroutines.RemoveAll(co => !co.m_owner);
    }
}
