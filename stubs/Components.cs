// Stand-in for the Unity engine: physics, camera, animation and sound. Nothing is drawn or heard;
// colliders are spheres over a flat floor at y = 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool isTrigger;
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
}

public enum ForceMode { Acceleration, Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic, useGravity = true;
    public float drag;

    public void AddForce(Vector3 force, ForceMode mode)
    {
        if (!isKinematic) velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
    }

    void Simulate()
    {
        if (isKinematic) return;
        if (useGravity) velocity.y -= 9.81f * Time.deltaTime;
        velocity *= 1f / (1f + drag * Time.deltaTime);
        Vector3 p = transform.position + velocity * Time.deltaTime;
        if (p.y < 0) { p.y = 0; velocity.y = 0; }
        transform.position = p;
    }
}

public struct RaycastHit
{
    public Transform transform;
}

public static class Physics
{
    // The nearest collider along the ray within maxDistance, passing over triggers and colliders the ray starts in.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        Vector3 d = direction.normalized;
        foreach (SphereCollider c in Engine.Live().OfType<SphereCollider>().Where(c => !c.isTrigger))
        {
            Vector3 toCentre = c.transform.position - origin;
            float along = Vector3.Dot(toCentre, d), r2 = c.radius * c.radius, miss2 = toCentre.sqrMagnitude - along * along;
            if (toCentre.sqrMagnitude <= r2 || miss2 > r2) continue;
            float distance = along - System.MathF.Sqrt(r2 - miss2);
            if (distance < 0 || distance > maxDistance) continue;
            maxDistance = distance;
            hitInfo.transform = c.transform;
        }
        return hitInfo.transform;
    }
}

public class Camera : Behaviour
{
    public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
}

public class Canvas : Behaviour { }

public class Sprite : Object { }

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool isPlaying { get; private set; }
    public float time; // seconds since the clip started
    public void Play() { isPlaying = true; time = 0; }
    void Update() { if (isPlaying) time += Time.deltaTime; }
}

public struct AnimatorStateInfo
{
    readonly string state;
    internal AnimatorStateInfo(string state) => this.state = state;
    public bool IsName(string name) => state == name;
}

// Plays a state for length seconds; the state's animation event, if any, is sent to this object on Play.
public class Animator : Behaviour
{
    public Dictionary<string, string> events = new();
    public float length = 0.5f;
    public string state { get; private set; }
    float played;

    public void Play(string stateName)
    {
        state = stateName;
        played = 0;
        if (events.TryGetValue(stateName, out string method)) gameObject.SendMessage(method);
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state);
    void Update() { if (state != null && (played += Time.deltaTime) >= length) state = null; }
}
