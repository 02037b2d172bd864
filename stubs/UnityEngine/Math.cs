// Stand-in for the Unity engine: vectors, quaternions, matrices, bounds, Mathf, Random, Color, curves, layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 zero => new(0f, 0f);
    public static Vector2 down => new(0f, -1f);

    public float magnitude => MathF.Sqrt(x * x + y * y);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// Any index other than 0 or 1 reads z here, and nothing can be assigned through it, unlike
    /// Unity, whose indexer also sets and throws IndexOutOfRangeException outside 0..2.
    /// </summary>
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;

    public static Vector3 zero => new(0f, 0f, 0f);
    public static Vector3 one => new(1f, 1f, 1f);
    public static Vector3 up => new(0f, 1f, 0f);
    public static Vector3 down => new(0f, -1f, 0f);
    public static Vector3 forward => new(0f, 0f, 1f);
    public static Vector3 back => new(0f, 0f, -1f);
    public static Vector3 right => new(1f, 0f, 0f);
    public static Vector3 left => new(-1f, 0f, 0f);

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Min(Vector3 a, Vector3 b) => new(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);

    internal N.Vector3 Num => new N.Vector3(x, y, z);
    internal static Vector3 From(N.Vector3 v) => new(v.X, v.Y, v.Z);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new(0f, 0f, 0f, 1f);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        var n = axis.normalized;
        float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h);
        return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
    }

    // Unity's order: z first, then x, then y.
    public static Quaternion Euler(float x, float y, float z) =>
        AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    // Degrees in 0..360, inverse of Euler's ZXY order.
    public Vector3 eulerAngles
    {
        get
        {
            double sinX = 2.0 * (w * x - y * z);
            if (Math.Abs(sinX) > 0.99999)
                return Deg(Math.PI / 2 * Math.Sign(sinX), Math.Atan2(2.0 * (w * y - x * z), 1.0 - 2.0 * (y * y + z * z)), 0.0);
            return Deg(Math.Asin(sinX), Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y)),
                Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z)));
        }
    }

    private static Vector3 Deg(double x, double y, double z)
    {
        static float D(double rad) => (float)((rad * 180.0 / Math.PI % 360.0 + 360.0) % 360.0);
        return new Vector3(D(x), D(y), D(z));
    }

    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        var f = forward.normalized;
        // A zero forward gives identity here with nothing logged, unlike Unity, which also logs a
        // message about the zero viewing vector.
        if (f == Vector3.zero)
            return identity;
        var r = Vector3.Cross(up, f).normalized;
        if (r == Vector3.zero)
            r = Vector3.Cross(MathF.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f).normalized;
        var u = Vector3.Cross(f, r);
        var q = N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.x, r.y, r.z, 0f, u.x, u.y, u.z, 0f, f.x, f.y, f.z, 0f, 0f, 0f, 0f, 1f));
        return new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        var t = Vector3.Cross(u, v) * 2f;
        return v + t * q.w + Vector3.Cross(u, t);
    }
}

// Kept as System.Numerics' row-vector matrix, i.e. the transpose of Unity's.
public struct Matrix4x4
{
    private N.Matrix4x4 n;

    public static Matrix4x4 identity => new Matrix4x4 { n = N.Matrix4x4.Identity };

    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4
    {
        n = N.Matrix4x4.CreateScale(s.Num) * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
            * N.Matrix4x4.CreateTranslation(pos.Num)
    };

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4 { n = b.n * a.n };

    public Vector3 MultiplyPoint3x4(Vector3 p) => Vector3.From(N.Vector3.Transform(p.Num, n));

    // A singular matrix gives the zero matrix.
    public Matrix4x4 inverse => N.Matrix4x4.Invert(n, out var inv) ? new Matrix4x4 { n = inv } : default;
}

public struct Bounds
{
    public Vector3 center, extents;

    public Bounds(Vector3 center, Vector3 size)
    {
        this.center = center;
        extents = size * 0.5f;
    }

    public Vector3 size
    {
        get => extents * 2f;
        set => extents = value * 0.5f;
    }

    // Setting one end keeps the other.
    public Vector3 min
    {
        get => center - extents;
        set => SetMinMax(value, max);
    }

    public Vector3 max
    {
        get => center + extents;
        set => SetMinMax(min, value);
    }

    public void SetMinMax(Vector3 min, Vector3 max)
    {
        extents = (max - min) * 0.5f;
        center = min + extents;
    }

    public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

    public void Encapsulate(Bounds b)
    {
        Encapsulate(b.min);
        Encapsulate(b.max);
    }

    // World AABB of these local bounds through a matrix (all 8 corners).
    internal Bounds Transformed(Matrix4x4 m)
    {
        var r = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
        for (int i = 1; i < 8; i++)
            r.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
        return r;
    }
}

public static class Mathf
{
    public const float PI = MathF.PI;
    public const float Rad2Deg = 57.29578f;
    public const float Deg2Rad = PI / 180f;
    public const float Infinity = float.PositiveInfinity;

    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0f, length);
    public static float DeltaAngle(float current, float target) => Repeat(target - current, 360f) is var d && d > 180f ? d - 360f : d;
    public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
    public static float Tan(float f) => MathF.Tan(f);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Sqrt(float f) => MathF.Sqrt(f);
}

// Seeded, with a fixed default seed, so runs repeat exactly.
public static class Random
{
    internal const int DefaultSeed = 12345;
    private static System.Random rng = new System.Random(DefaultSeed);

    public static void InitState(int seed) => rng = new System.Random(seed);

    // In [0, 1).
    public static float value => rng.Next(1 << 24) / (float)(1 << 24);

    /// <summary>
    /// Because value stays below 1, this never returns max itself; for example, Range(0f, 1f) gives
    /// at most 1 - 2^-24. In Unity, Random.value and the float Range include both ends.
    /// </summary>
    public static float Range(float min, float max) => min + value * (max - min);

    // max exclusive.
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new(1f, 1f, 1f);
    public static Color red => new(1f, 0f, 0f);
    public static Color gray => new(0.5f, 0.5f, 0.5f);
    public static Color black => new(0f, 0f, 0f);

    public static Color operator *(Color c, float d) => new(c.r * d, c.g * d, c.b * d, c.a * d);
    public static Color operator *(float d, Color c) => c * d;

    public static Color Lerp(Color x, Color y, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
    }
}

public struct Keyframe
{
    public float time, value, inTangent, outTangent;

    public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
    {
        this.time = time;
        this.value = value;
        this.inTangent = inTangent;
        this.outTangent = outTangent;
    }
}

// As data: {"keys": [{"time": 0, "value": 0, "inTangent": 0, "outTangent": 0}, ...]}
[Serializable]
public class AnimationCurve
{
    private Keyframe[] m_Curve;

    public AnimationCurve(params Keyframe[] keys) => m_Curve = (Keyframe[])keys.Clone();

    public Keyframe[] keys
    {
        get => (Keyframe[])m_Curve.Clone();
        set => m_Curve = (Keyframe[])value.Clone();
    }

    // Tangents are the slope.
    public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
    {
        if (t0 == t1)
            return new AnimationCurve(new Keyframe(t0, v0));
        float slope = (v1 - v0) / (t1 - t0);
        return new AnimationCurve(new Keyframe(t0, v0, slope, slope), new Keyframe(t1, v1, slope, slope));
    }

    /// <summary>
    /// Equal start and end times give two keys at one time here, so Evaluate returns valueEnd for
    /// any later time, while Unity's EaseInOut makes a single key and keeps valueStart.
    /// </summary>
    public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));

    // Cubic Hermite between keys, the end values outside them.
    public float Evaluate(float t)
    {
        var k = m_Curve;
        if (k.Length == 0)
            return 0f;
        if (t <= k[0].time)
            return k[0].value;
        if (t >= k[^1].time)
            return k[^1].value;
        int i = 1;
        while (k[i].time < t)
            i++;
        Keyframe a = k[i - 1], b = k[i];
        float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
        return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
            + (3f * s2 - 2f * s3) * b.value + (s3 - s2) * dt * b.inTangent;
    }
}

// As data: {"value": 256}
public struct LayerMask
{
    public int value;
    private static string[] names;

    public static implicit operator int(LayerMask mask) => mask.value;

    public static implicit operator LayerMask(int bits) => new LayerMask { value = bits };

    // From Resources/Layers.json: {"layers": ["Default", ...]}, the index being the layer.
    private static string[] Names => names ??= File.Exists(LayersFile)
        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(LayersFile))["layers"] : new string[0];

    private static string LayersFile => Path.Combine(AppContext.BaseDirectory, "Resources", "Layers.json");

    /// <summary>
    /// When Resources/Layers.json is missing, every name gives -1 here, even Default, and GetMask
    /// gives 0, unlike Unity, whose built-in layers always have their numbers.
    /// </summary>
    public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);

    public static int GetMask(params string[] layerNames)
    {
        int mask = 0;
        foreach (var n in layerNames)
        {
            if (NameToLayer(n) >= 0)
                mask |= 1 << NameToLayer(n);
        }
        return mask;
    }
}
