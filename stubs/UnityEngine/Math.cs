// Stand-in for UnityEngine's math value types: Vector2, Vector3, Quaternion, Color, Rect, Mathf.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 one => new Vector2(1f, 1f);
		public static Vector2 up => new Vector2(0f, 1f);
		public static Vector2 down => new Vector2(0f, -1f);
		public static Vector2 left => new Vector2(-1f, 0f);
		public static Vector2 right => new Vector2(1f, 0f);
		public float magnitude => ((Vector3)this).magnitude;
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0f) { }
		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
		/// <summary>
		/// Unity's Vector3 hash is a fixed function of the three components, but HashCode.Combine
		/// mixes in a seed chosen per process, so the same vector hashes differently from one run
		/// to the next.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);
		public Quaternion inverse => new Quaternion(-x, -y, -z, w);

		/// <summary>Degrees, applied z first, then x, then y, as in Unity.</summary>
		public static Quaternion Euler(Vector3 euler) => Axis(0f, 1f, 0f, euler.y) * Axis(1f, 0f, 0f, euler.x) * Axis(0f, 0f, 1f, euler.z);

		static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			float s = (float)Math.Sin(degrees * Math.PI / 360.0);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(degrees * Math.PI / 360.0));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white => new Color(1f, 1f, 1f);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 position => new Vector2(x, y);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
	}
}
