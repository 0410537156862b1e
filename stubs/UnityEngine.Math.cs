// Stands in for Unity's math and value types (UnityEngine): vectors, rotations, colours, Mathf, Random.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => default;
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) : this(x, y, 0) { }

    public static Vector3 zero => default;
    public static Vector3 up => new Vector3(0, 1, 0);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) => new Vector3(
        Mathf.SmoothDamp(current.x, target.x, ref currentVelocity.x, smoothTime),
        Mathf.SmoothDamp(current.y, target.y, ref currentVelocity.y, smoothTime),
        Mathf.SmoothDamp(current.z, target.z, ref currentVelocity.z, smoothTime));
}

// Kept as Euler angles: the code only builds rotations from angles and tweens them.
public struct Quaternion
{
    internal Vector3 e;
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { e = new Vector3(x, y, z) };
}

public struct Bounds
{
    public Vector3 size;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color red => new Color(1, 0, 0, 1);

    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}

public struct Color32
{
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public static class ColorUtility
{
    // "#RRGGBB" or "#RRGGBBAA".
    public static bool TryParseHtmlString(string htmlString, out Color color)
    {
        color = default;
        // Only six or eight hex digits are accepted and the '#' is optional here, while Unity also
        // takes three- or four-digit forms and colour names such as "red".
        string h = htmlString.TrimStart('#');
        if (h.Length == 6) h += "FF";
        if (h.Length != 8 || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
        color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        return true;
    }
}

public static class Mathf
{
    public const float Rad2Deg = 57.29578f;
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static int Min(int a, int b) => Math.Min(a, b);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

    // Unity's critically damped spring, stepped by Time.deltaTime.
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
    {
        float dt = Time.deltaTime, omega = 2f / Max(0.0001f, smoothTime), x = omega * dt;
        float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x), change = current - target;
        float temp = (currentVelocity + omega * change) * dt;
        currentVelocity = (currentVelocity - omega * temp) * exp;
        float output = target + (change + temp) * exp;
        if (target - current > 0 == output > target)
        {
            output = target;
            currentVelocity = 0;
        }
        return output;
    }
}

public static class Random
{
    static readonly System.Random rng = new System.Random();
    public static float value => (float)rng.NextDouble();
    /// <summary>
    /// The max is never reached here, since NextDouble stays below 1, while Unity's float Range
    /// includes both ends.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * value;
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
}
