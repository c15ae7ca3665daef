// Stand-in for the Unity engine: vectors, rotations, colours and random numbers.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 forward => new(0, 0, 1);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator *(float f, Vector3 a) => a * f;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 ClampMagnitude(Vector3 v, float max) => v.magnitude > max ? v.normalized * max : v;
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

// Euler angles in degrees, turned about z, then x, then y, as in Unity.
public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);
    const float Rad = MathF.PI / 180;

    public static Quaternion Euler(Vector3 e)
    {
        float S(float deg) => MathF.Sin(deg * Rad / 2);
        float C(float deg) => MathF.Cos(deg * Rad / 2);
        return new Quaternion(0, S(e.y), 0, C(e.y)) * new Quaternion(S(e.x), 0, 0, C(e.x)) * new Quaternion(0, 0, S(e.z), C(e.z));
    }

    public Vector3 eulerAngles
    {
        get
        {
            float Deg(float rad) => (rad / Rad + 360) % 360;
            return new(Deg(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))), Deg(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
                Deg(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
        }
    }

    // With the world's up, so the turn has no roll.
    public static Quaternion LookRotation(Vector3 forward)
    {
        Vector3 f = forward.normalized;
        return f.sqrMagnitude == 0 ? identity : Euler(new(-MathF.Asin(f.y) / Rad, MathF.Atan2(f.x, f.z) / Rad, 0));
    }

    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1, angle = MathF.Acos(Math.Min(1, dot * sign));
        float wa = 1 - t, wb = t * sign;
        if (angle > 0.01f) { wa = MathF.Sin(wa * angle) / MathF.Sin(angle); wb = sign * MathF.Sin(t * angle) / MathF.Sin(angle); }
        var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
        float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new(q.x / n, q.y / n, q.z / n, q.w / n);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        Vector3 t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new(1, 1, 1);
    /// <summary>
    /// Unity's Color.Lerp clamps t to 0-1; this stub does not, so t = 2 gives a colour past q.
    /// </summary>
    public static Color Lerp(Color p, Color q, float t) => new(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);
    public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
}

public struct GradientColorKey
{
    public Color color;
    public float time;
    public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
}

public class Gradient
{
    public GradientColorKey[] colorKeys;

    // The colour at time (0-1), interpolated between the keys around it.
    public Color Evaluate(float time)
    {
        for (int i = 1; i < colorKeys.Length; i++)
            if (time <= colorKeys[i].time)
            {
                GradientColorKey p = colorKeys[i - 1], q = colorKeys[i];
                return Color.Lerp(p.color, q.color, Math.Clamp((time - p.time) / (q.time - p.time), 0, 1));
            }
        return colorKeys[^1].color;
    }
}

public static class Random
{
    static System.Random rng = new(0);
    /// <summary>
    /// A seed here gives a different sequence from Unity's own generator, so seeded runs repeat in
    /// this stub but do not match what Unity would draw.
    /// </summary>
    public static void InitState(int seed) => rng = new(seed);
    // Int: max excluded; float: both ends included.
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
    public static float Range(float min, float max) => min + (max - min) * (rng.Next(16777217) / 16777216f);

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 v;
            do v = new(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1);
            return v;
        }
    }
}
