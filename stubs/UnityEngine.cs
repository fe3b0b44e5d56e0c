// A plain stand-in for the Unity engine, which is not on these machines: only the members that
// src/ and example/ call, and a small frame loop (Engine) that the host calls once a frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine;

/// <summary>
/// Models just enough of Unity for the game: a scene list of game objects with their components, a
/// frame loop that calls Start, FixedUpdate and Update by name and wakes coroutines on a fixed 0.02
/// s clock, and input that the host sets for one frame.
/// </summary>
public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object compares equal to null
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj)
    {
        // Destruction takes effect at once here, and only the object itself is marked, unlike
        // Unity, which destroys at the end of the frame and also destroys a game object's
        // components.
        obj.destroyed = true;
        if (obj is GameObject gameObject) GameObject.scene.Remove(gameObject);
    }

    public static T FindObjectOfType<T>() => FindFirstObjectByType<T>();
    public static T FindFirstObjectByType<T>() => GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

    // An active copy of the prefab in the scene, with copies of its components
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The copy is always active, unlike Unity, where the clone of an inactive original is
        // inactive too.
        var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, position = position };
        foreach (Component component in original.components)
        {
            Component clone = component.Clone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        return copy;
    }
}

public class GameObject : Object
{
    internal static List<GameObject> scene = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public int layer;
    public Vector3 position;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name = "")
    {
        this.name = name;
        scene.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.activeSelf && g.tag == tag);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal Component Clone() => (Component)MemberwiseClone();
}

public class MonoBehaviour : Component
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);

    // Unity calls these by name, private ones too
    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

// The frame loop: Start on an object's first active frame, then FixedUpdate and Update,
// then the coroutines that are due on the game clock
public static class Engine
{
    public const float deltaTime = 0.02f;
    public static float time;
    static List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

    // An empty scene at time 0
    public static void Reset()
    {
        GameObject.scene.Clear();
        routines.Clear();
        time = 0;
    }

    public static void Frame()
    {
        List<MonoBehaviour> behaviours = GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeSelf))
        {
            behaviour.started = true;
            behaviour.Call("Start");
        }
        foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.gameObject.activeSelf))
        {
            // FixedUpdate runs exactly once per frame here, unlike Unity, which can run it zero or
            // several times per frame.
            behaviour.Call("FixedUpdate");
            behaviour.Call("Update");
        }
        Input.keys.Clear();
        Input.buttons.Clear();
        time += deltaTime;
        foreach (var due in routines.Where(r => r.wake <= time).ToList())
        {
            routines.Remove(due);
            Resume(due.routine);
        }
    }

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class SerializeFieldAttribute : System.Attribute { }

public enum KeyCode { Q, E, F }

// The host sets the input for one frame
public static class Input
{
    public static List<KeyCode> keys = new List<KeyCode>();
    public static List<int> buttons = new List<int>();
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    public static bool GetMouseButton(int button) => buttons.Contains(button);
}

public static class Random
{
    static System.Random random = new System.Random();
    // max is left out
    public static int Range(int min, int max) => random.Next(min, max);
    // max can come out
    public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (1 << 24);
}

public class Sprite : Object { }
public class AudioClip : Object { }
public class AudioListener : Component { }
public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class AudioSource : Component
{
    public AudioClip clip;
    // No sound device here
    public void Play() { }
}

public class Collider2D : Component
{
    public Vector2 size = new Vector2(1, 1);
    public Bounds bounds => new Bounds(gameObject.position, size);
}

public struct Bounds
{
    public Vector3 min, max;

    public Bounds(Vector3 center, Vector3 size)
    {
        min = new Vector3(center.x - size.x / 2, center.y - size.y / 2, 0);
        max = new Vector3(center.x + size.x / 2, center.y + size.y / 2, 0);
    }
}

public struct Vector2
{
    public float x, y;
    public static Vector2 zero => new Vector2();
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public struct LayerMask
{
    public int value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics2D
{
    // The colliders of active objects on the mask's layers whose bounds come within radius of the point
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, LayerMask layerMask) =>
        GameObject.scene.Where(g => g.activeSelf && (layerMask.value & 1 << g.layer) != 0)
            .SelectMany(g => g.components.OfType<Collider2D>())
            .Where(c =>
            {
                Bounds b = c.bounds;
                float dx = System.Math.Max(b.min.x - point.x, System.Math.Max(0, point.x - b.max.x));
                float dy = System.Math.Max(b.min.y - point.y, System.Math.Max(0, point.y - b.max.y));
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
}
