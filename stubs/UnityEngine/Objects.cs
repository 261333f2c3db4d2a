// A plain stand-in for the Unity engine, not the engine: objects, box physics, the scene, one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }
    /// <summary>
    /// Only a GameObject can be cloned here; a component throws InvalidCastException, whereas Unity
    /// clones its object and returns the copied component.
    /// </summary>
    public static Object Instantiate(Object original) => ((GameObject)original).Clone();
    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)components[0];
    public GameObject gameObject => this;
    internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => Engine.Active<T>(o => o.IsIn(this)).ToArray();
    internal bool IsIn(GameObject root) => this == root || transform.parent != null && transform.parent.gameObject.IsIn(root);
    public void SetActive(bool value) => activeSelf = value;
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.active && o.name == name);

    internal GameObject Clone()
    {
        GameObject clone = new GameObject(name + "(Clone)") { tag = tag };
        clone.components.Clear();
        components.ForEach(c => clone.Add(c.Clone()));
        return clone;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    /// <summary>
    /// The copy is shallow, so a reference to another object of the original still points there;
    /// Unity redirects references within a cloned hierarchy to the copies.
    /// </summary>
    internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    public Vector3 position, localScale = Vector3.one;
    public Quaternion rotation;
    public Transform parent;
    public Vector3 eulerAngles { get => new Vector3(0, 0, rotation.angle); set => rotation.angle = value.z; }
}

public class MonoBehaviour : Component
{
    internal bool started;
    List<(IEnumerator routine, float since)> routines = new List<(IEnumerator, float)>();

    // It runs to its first yield now; each `yield return null` then waits one frame.
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((routine, Time.time));
        }
    }

    internal void Step() => routines.ToList().ForEach(r =>
    {
        // Any yielded value waits just one frame here, while Unity honours yield instructions such
        // as WaitForSeconds.
        if (r.since < Time.time && !r.routine.MoveNext())
        {
            routines.Remove(r);
        }
    });

    // A message is found by name, a private one too, with or without its parameter.
    internal void Call(string message, object argument = null)
    {
        MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
    }

    internal override Component Clone()
    {
        MonoBehaviour clone = (MonoBehaviour)base.Clone();
        clone.started = false;
        clone.routines = new List<(IEnumerator, float)>();
        return clone;
    }
}

public class Material
{
    public Color color = new Color(1, 1, 1);
    /// <summary>
    /// The property name is ignored and every name shares one colour, unlike Unity's per-property
    /// values.
    /// </summary>
    public Color GetColor(string name) => color;
    public void SetColor(string name, Color value) => color = value;
    internal Material Copy() => (Material)MemberwiseClone();
}

public class Renderer : Component
{
    public Material material = new Material();
    public string sortingLayerName = "Default";

    internal override Component Clone()
    {
        Renderer clone = (Renderer)base.Clone();
        clone.material = material.Copy();
        return clone;
    }
}

public struct Ray
{
    public Vector3 origin, direction;
}

// Orthographic, 10 world units high on an 800x600 screen, (0,0) at the bottom left.
public class Camera : Component
{
    public static Camera main => Engine.Active<Camera>(o => o.tag == "MainCamera").FirstOrDefault();

    public Ray ScreenPointToRay(Vector3 point) =>
        new Ray { origin = transform.position + new Vector3((point.x - 400) / 60, (point.y - 300) / 60), direction = Vector3.forward };
}

public class Rigidbody2D : Component
{
    public bool isKinematic, simulated = true;
    public float drag, angularDrag;
    Vector2 velocity, force;

    public void AddForce(Vector2 added) => force += added;

    /// <summary>
    /// No gravity is applied and solid contacts never block motion, unlike Unity's 2D physics.
    /// </summary>
    internal void Move()
    {
        if (simulated && !isKinematic)
        {
            velocity = (velocity + force * Time.deltaTime) * (1 / (1 + drag * Time.deltaTime));
            transform.position += new Vector3(velocity.x, velocity.y) * Time.deltaTime;
        }
        force = default;
    }
}

// An axis-aligned box: the unit square scaled by the transform.
public class Collider2D : Component
{
    public bool isTrigger;
    internal bool simulated => GetComponent<Rigidbody2D>()?.simulated != false && Engine.objects.Contains(gameObject);

    internal bool Holds(Vector2 point, Vector3 size) =>
        Math.Abs(point.x - transform.position.x) * 2 < Math.Abs(transform.localScale.x) + Math.Abs(size.x)
        && Math.Abs(point.y - transform.position.y) * 2 < Math.Abs(transform.localScale.y) + Math.Abs(size.y);

    internal bool Overlaps(Collider2D other) => Holds(other.transform.position, other.transform.localScale);
}

public class Collision2D
{
    public Collider2D collider;
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public static class Physics2D
{
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    // Only the zero direction that the game casts: which collider holds the point.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
        new RaycastHit2D { collider = Engine.Active<Collider2D>().FirstOrDefault(c => c.simulated && c.Holds(origin, default)) };

    internal static void Step()
    {
        Engine.Active<Rigidbody2D>().ForEach(body => body.Move());
        List<Collider2D> colliders = Engine.Active<Collider2D>().Where(c => c.simulated).ToList();
        var now = colliders.SelectMany((a, i) => colliders.Skip(i + 1).Where(a.Overlaps).Select(b => (a, b))).ToHashSet();
        // Only Enter and Exit are sent; Unity also sends Stay messages while a contact lasts.
        now.Except(touching).ToList().ForEach(pair => Tell(pair.Item1, pair.Item2, "Enter"));
        touching.Except(now).ToList().ForEach(pair => Tell(pair.Item1, pair.Item2, "Exit"));
        touching = now;
    }

    // A body with simulated false takes no part, not even in a contact found in the same step.
    static void Tell(Collider2D a, Collider2D b, string phase)
    {
        if (a.simulated && b.simulated)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object argument = trigger ? other : new Collision2D { collider = other };
                self.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Call(message, argument));
            }
        }
    }
}

public static class Resources
{
    // Resources/<path>.prefab: a component type name a line, and `tag NAME`. The prefab is not in the scene.
    public static Object Load(string path)
    {
        GameObject prefab = new GameObject(Path.GetFileName(path));
        Engine.objects.Remove(prefab);
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab")))
        {
            if (line.StartsWith("tag "))
            {
                prefab.tag = line.Substring(4);
            }
            else
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line) ?? a.GetType("UnityEngine." + line)).First(t => t != null);
                prefab.Add((Component)Activator.CreateInstance(type));
            }
        }
        return prefab;
    }
}

// The scene and one frame, which the host drives.
public static class Engine
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();

    public static List<T> Active<T>(Func<GameObject, bool> where = null) =>
        objects.Where(o => o.active && (where == null || where(o))).SelectMany(o => o.components.OfType<T>()).ToList();

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        Time.timeSinceLevelLoad += Time.deltaTime;
        foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => !b.started))
        {
            behaviour.started = true;
            behaviour.Call("Start");
        }
        Physics2D.Step();
        List<MonoBehaviour> behaviours = Active<MonoBehaviour>().Where(b => b.started).ToList();
        // FixedUpdate and LateUpdate are never called here, unlike Unity.
        behaviours.ForEach(b => b.Call("Update"));
        behaviours.ForEach(b => b.Step());
        foreach (var destroy in destroys.Where(d => d.due <= Time.time).ToList())
        {
            destroys.Remove(destroy);
            // Destroying a component removes nothing here, unlike Unity, and no OnDestroy message
            // is sent.
            objects.RemoveAll(o => destroy.obj is GameObject gone && o.IsIn(gone));
        }
        Input.key = Input.button = false;
    }
}
