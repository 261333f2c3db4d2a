// A plain stand-in for the Unity engine, not the engine: values and static services, as the callers use them.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static Vector2 zero => default;
    public Vector2 normalized => this * (x == 0 && y == 0 ? 0 : 1 / MathF.Sqrt(x * x + y * y));
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// A rotation about z, which is all that a 2D game turns by.
public struct Quaternion
{
    internal float angle;

    /// <summary>
    /// The forward argument is ignored and only the z turn toward upwards is kept, whereas Unity's
    /// rotation depends on both.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) =>
        new Quaternion { angle = MathF.Atan2(-upwards.x, upwards.y) * 180 / MathF.PI };

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
        new Quaternion { angle = a.angle + (((b.angle - a.angle) % 360 + 540) % 360 - 180) * Mathf.Clamp01(t) };
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    public static Color black => new Color(0, 0, 0);
    public static Color blue => new Color(0, 0, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f);

    public static Color Lerp(Color x, Color y, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
    }
}

public struct Color32
{
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public static implicit operator Color32(Color c) => new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
    static byte Byte(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255);
    static byte Lerp(byte x, byte y, float t) => (byte)(x + (y - x) * Mathf.Clamp01(t));
    public static Color32 Lerp(Color32 x, Color32 y, float t) => new Color32(Lerp(x.r, y.r, t), Lerp(x.g, y.g, t), Lerp(x.b, y.b, t), Lerp(x.a, y.a, t));
}

public static class Mathf
{
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Clamp01(float f) => Math.Clamp(f, 0, 1);
    public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
}

public static class Random
{
    static readonly System.Random source = new System.Random();
    public static float value => (float)source.NextDouble();
    /// <summary>
    /// Max is never returned, since value stays below 1; Unity's float Range can return it.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * value;
}

public static class Time
{
    /// <summary>
    /// Every frame lasts exactly 0.02 s, unlike Unity's measured frame time.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static float time { get; internal set; }
    public static float timeSinceLevelLoad { get; internal set; }
}

public static class Input
{
    internal static bool key, button;
    public static Vector3 mousePosition { get; private set; }
    public static bool anyKeyDown => key || button;
    /// <summary>
    /// Only button 0 can be down; any other number gives false.
    /// </summary>
    public static bool GetMouseButtonDown(int which) => which == 0 && button;

    // The host's part: a key, or a click at a screen point, for the next frame only.
    public static void Press() => key = true;
    public static void Click(Vector3 at) => (mousePosition, button) = (at, true);
}

public static class Debug
{
    // What the game logged, for the host to show.
    public static readonly List<object> logged = new List<object>();
    public static void Log(object message) => logged.Add(message);
}

public static class Application
{
    // The host builds the level of a name; Quit tells it to end its run.
    public static Action<string> levelBuilder;
    public static bool quit;

    public static void LoadLevel(string name)
    {
        Engine.objects.Clear();
        Time.timeSinceLevelLoad = 0;
        levelBuilder(name);
    }

    public static void Quit() => quit = true;
}
