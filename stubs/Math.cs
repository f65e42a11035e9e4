// A stand-in for Unity, not the engine: only what src/ and the example call. Vectors and rotations.
using System;
using System.Collections.Generic;
using SN = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public Vector3 normalized => Normalize(this);

        internal SN.Vector3 n => new SN.Vector3(x, y, z);
        internal static Vector3 From(SN.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 Normalize(Vector3 v) => v.n.Length() > 1e-5f ? From(SN.Vector3.Normalize(v.n)) : zero;
        public static float Distance(Vector3 a, Vector3 b) => SN.Vector3.Distance(a.n, b.n);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => From(SN.Vector3.Lerp(a.n, b.n, Math.Clamp(t, 0, 1)));
        public static Vector3 Cross(Vector3 a, Vector3 b) => From(SN.Vector3.Cross(a.n, b.n));

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
        public static Vector3 operator -(Vector3 a) => From(-a.n);
        public static Vector3 operator *(Vector3 a, float f) => From(a.n * f);
        public static Vector3 operator *(float f, Vector3 a) => From(a.n * f);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        internal SN.Quaternion q;

        internal Quaternion(SN.Quaternion q) { this.q = SN.Quaternion.Normalize(q); }

        internal static Quaternion identity => new Quaternion(SN.Quaternion.Identity);
        internal static Quaternion Inverse(Quaternion r) => new Quaternion(SN.Quaternion.Inverse(r.q));

        // Unity turns about z, then x, then y: the same order as yaw, pitch and roll here.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(SN.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            // A zero forward normalizes to NaN here, so the whole rotation comes out NaN; Unity
            // returns the identity for a zero viewing vector.
            SN.Vector3 f = SN.Vector3.Normalize(forward.n);
            SN.Vector3 r = SN.Vector3.Normalize(SN.Vector3.Cross(upwards.n, f));
            SN.Vector3 u = SN.Vector3.Cross(f, r);
            return new Quaternion(SN.Quaternion.CreateFromRotationMatrix(new SN.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(SN.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion r, Vector3 v) => Vector3.From(SN.Vector3.Transform(v.n, r.q));
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public int triangleIndex;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// The seed drives System.Random, so a seed gives other numbers than the same seed in
        /// Unity.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        // The int form leaves the maximum out; the float form can give it.
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;
    }

    public static class Time
    {
        // One fixed step a frame.
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    // The host sets the axes and the buttons pressed this frame; a button is down for one frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();

        /// <summary>
        /// An axis never set reads 0 here, where Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
    }

    // The host names the layers; GetMask turns names into a bit mask.
    public static class LayerMask
    {
        public static readonly string[] names = new string[32];

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = Array.IndexOf(names, name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    // There is no renderer: drawing draws nothing.
    public struct Color
    {
        public static Color white, black, red, blue;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum ForceMode { Force, Acceleration, VelocityChange }

    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type requiredComponent) { this.type = requiredComponent; }
    }

    public class SerializeField : Attribute { }
}
