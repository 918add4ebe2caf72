// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion) and Random: plain
// vector and rotation math, with only what the game and the host use.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		/// <summary>Degrees about z, then x, then y, each about the world's axis.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			return AngleAxis(y, 0f, 1f, 0f) * AngleAxis(x, 1f, 0f, 0f) * AngleAxis(z, 0f, 0f, 1f);
		}

		private static Quaternion AngleAxis(float degrees, float ax, float ay, float az) {
			float half = degrees * MathF.PI / 360f;
			float s = MathF.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
		}

		/// <summary>The rotation b followed by the rotation a.</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		public override string ToString() => FormattableString.Invariant($"({x:0.000}, {y:0.000}, {z:0.000}, {w:0.000})");
	}

	public static class Random {
		private static readonly System.Random rng = new System.Random();

		/// <summary>An integer from min, inclusive, to max, exclusive.</summary>
		public static int Range(int min, int max) => rng.Next(min, max);
	}
}
