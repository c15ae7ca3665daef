// Stand-in for the Unity engine: objects, components, the scene and its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;
#pragma warning disable CS0660, CS0661 // == is Unity's; Equals stays reference equality

public class Object
{
    public string name;
    internal bool destroyed;

    // As in Unity, a destroyed object is false and equals null.
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // Takes effect at the end of the frame.
    public static void Destroy(Object o) => Engine.doomed.Add(o);

    // Clones the hierarchy: each component's public fields are copied (arrays shared), references into
    // the hierarchy pointed at the clone's own; private fields keep their initialisers.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<Object, Object>();
        GameObject clone = Copy(original, null, map);
        clone.name += "(Clone)";
        // Unity gives each clone its own copy of serialized arrays and also copies private
        // serialized fields; here a clone's array field is the very array the original holds.
        foreach (var (from, to) in map.Where(pair => pair.Key is Component))
            foreach (FieldInfo f in from.GetType().GetFields())
                f.SetValue(to, f.GetValue(from) is Object o ? map.GetValueOrDefault(o, o) : f.GetValue(from));
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        return clone;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
    {
        var clone = new GameObject(original.name) { tag = original.tag };
        clone.SetActive(original.activeSelf);
        if (parent) clone.transform.SetParent(parent, false);
        map[original] = clone;
        foreach (Component c in original.components)
            map[c] = c is Transform ? clone.transform : clone.Attach((Component)Activator.CreateInstance(c.GetType()));
        foreach (Transform child in original.transform.children) Copy(child.gameObject, clone.transform, map);
        return clone;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new();
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
        this.name = name;
        transform = (Transform)Attach(new Transform());
        Engine.roots.Add(transform);
    }

    internal Component Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    /// <summary>
    /// Unity calls Awake and OnEnable on a script as it is added to an active object; this stub
    /// only attaches it, and the first call the script gets is Start in the next Step.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
    /// <summary>
    /// Only the flag changes here; Unity would also call OnEnable or OnDisable on the object's
    /// scripts.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    /// <summary>
    /// Unity treats a name containing '/' as a path down the hierarchy; this stub only matches the
    /// whole name.
    /// </summary>
    public static GameObject Find(string name) => Engine.Live().Select(c => c.gameObject).FirstOrDefault(g => g.name == name);

    // Calls the method on this object's scripts, as a UI button or an animation event does.
    public void SendMessage(string methodName)
    {
        foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) Engine.Call(script, methodName);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    /// <summary>
    /// Unity's default skips components on inactive objects; this stub returns them too.
    /// </summary>
    public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? transform.children.Select(t => t.GetComponentInChildren<T>()).FirstOrDefault(c => c);
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool started;
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine) => Engine.Advance(this, routine);
}

// Position and rotation are composed with the parent's; scale stays local.
public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    internal readonly List<Transform> children = new();
    public Transform parent { get; private set; }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 position
    {
        get => parent ? parent.position + parent.rotation * localPosition : localPosition;
        set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation
    {
        get => parent ? parent.rotation * localRotation : localRotation;
        set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        (Vector3 p, Quaternion r) = (position, rotation);
        (parent ? parent.children : Engine.roots).Remove(this);
        parent = newParent;
        (parent ? parent.children : Engine.roots).Add(this);
        if (worldPositionStays) (position, rotation) = (p, r);
    }
}

public class WaitForSeconds
{
    public readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// The host's side: the scene's root objects and its frames.
public static class Engine
{
    public static readonly List<Transform> roots = new();
    internal static readonly List<Object> doomed = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float wake)> routines = new();
    static readonly HashSet<(SphereCollider, SphereCollider)> touching = new();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new();
    static int frame;

    // Empties the scene and sets time, input, cursor and the quit flag back to their start.
    public static void Reset()
    {
        roots.Clear(); doomed.Clear(); routines.Clear(); touching.Clear();
        Input.held.Clear(); Input.down.Clear(); Input.axes.Clear();
        (Time.time, Time.timeScale, Application.hasQuit, Cursor.lockState, Cursor.visible) = (0, 1, false, CursorLockMode.None, true);
    }

    // One frame: Start, physics while time runs, Update, coroutines, LateUpdate, then the Destroys.
    public static void Step(float dt)
    {
        frame++;
        Time.deltaTime = dt * Time.timeScale;
        Time.time += Time.deltaTime;
        foreach (Behaviour b in Live().OfType<Behaviour>().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
        if (Time.timeScale > 0)
        {
            // Unity runs FixedUpdate on its own fixed clock, zero or several times a frame; this
            // stub runs it exactly once per frame while time runs.
            Run("FixedUpdate");
            Run("Simulate");
            Triggers();
        }
        Run("Update");
        foreach (var r in routines.ToArray())
            if (!r.owner) routines.Remove(r);
            else if (r.frame < frame && Time.time >= r.wake) { routines.Remove(r); Advance(r.owner, r.routine); }
        Run("LateUpdate");
        foreach (Object o in doomed)
            if (o is GameObject g) { (g.transform.parent ? g.transform.parent.children : roots).Remove(g.transform); Kill(g); }
            else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
        doomed.Clear();
    }

    static void Kill(GameObject g)
    {
        g.destroyed = true;
        foreach (Component c in g.components) c.destroyed = true;
        foreach (Transform child in g.transform.children) Kill(child.gameObject);
    }

    // The components of active objects, less disabled behaviours.
    internal static List<Component> Live()
    {
        var live = new List<Component>();
        void Walk(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            live.AddRange(t.gameObject.components.Where(IsLive));
            t.children.ForEach(Walk);
        }
        roots.ForEach(Walk);
        return live;
    }

    static bool IsLive(Component c) => c && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled);

    static void Run(string method)
    {
        foreach (Component c in Live()) if (IsLive(c)) Call(c, method);
    }

    // Calls a script's message method; an exception is logged and the frame goes on, as in Unity.
    internal static void Call(Component c, string method, params object[] args)
    {
        if (!methods.TryGetValue((c.GetType(), method), out MethodInfo m))
            methods[(c.GetType(), method)] = m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try { m?.Invoke(c, args); }
        catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
    }

    internal static void Advance(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext()) routines.Add((owner, routine, frame, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
    }

    // OnTriggerEnter on the scripts of both sides when a collider starts to overlap a trigger.
    static void Triggers()
    {
        var colliders = Live().OfType<SphereCollider>().ToList();
        // Unity needs a Rigidbody on one of the two objects and also sends OnTriggerStay and
        // OnTriggerExit; this stub needs no Rigidbody and sends only OnTriggerEnter.
        foreach (var (a, b) in colliders.SelectMany((a, i) => colliders.Skip(i + 1).Where(b => a.isTrigger || b.isTrigger).Select(b => (a, b))))
            if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) touching.Remove((a, b));
            else if (touching.Add((a, b)))
                foreach (var (side, other) in new[] { (a, b), (b, a) })
                    foreach (MonoBehaviour s in side.gameObject.GetComponents<MonoBehaviour>()) Call(s, "OnTriggerEnter", other);
    }
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1;
    /// <summary>
    /// Unity smooths this value over frames; here it is just deltaTime.
    /// </summary>
    public static float smoothDeltaTime => deltaTime;
}

public enum KeyCode { None, A, D, E, S, W, Alpha1, Alpha2, Alpha3, Alpha4, Escape, LeftShift, Mouse0 }

// The keys held and pressed this frame and the mouse axes, set by the host.
public static class Input
{
    public static readonly HashSet<KeyCode> held = new(), down = new();
    public static readonly Dictionary<string, float> axes = new();
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);

    public static float GetAxisRaw(string axisName) => axisName switch
    {
        "Horizontal" => (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0),
        "Vertical" => (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0),
        _ => axes.GetValueOrDefault(axisName),
    };
}

public static class Application
{
    public static bool hasQuit;
    public static void Quit() => hasQuit = true;
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
public class HideInInspector : Attribute { }
