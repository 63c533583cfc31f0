// Stand-in for the Unity engine: vectors, colours, Mathf, Random and Debug.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Prints up to four decimals with trailing zeros dropped, unlike Unity, which prints a
		/// fixed number of decimals.
		/// </summary>
		public override string ToString () => $"({x:0.####}, {y:0.####})";
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y) : this (x, y, 0) {
		}

		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3 (0, 0, 0);

		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);

		// Equal when closer than 1e-5, as in the engine.
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals (object o) => o is Vector3 v && this == v;
		public override int GetHashCode () => x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode ();
		public override string ToString () => $"({x:0.####}, {y:0.####}, {z:0.####})";
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1) {
		}

		public static Color operator + (Color x, Color y) => new Color (x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		public static Color operator * (Color x, float d) => new Color (x.r * d, x.g * d, x.b * d, x.a * d);
		public static Color operator / (Color x, float d) => new Color (x.r / d, x.g / d, x.b / d, x.a / d);
		/// <summary>
		/// Sums the channel differences against 1e-5, where Unity compares the colours' distance.
		/// </summary>
		public static bool operator == (Color x, Color y) => Math.Abs (x.r - y.r) + Math.Abs (x.g - y.g) + Math.Abs (x.b - y.b) + Math.Abs (x.a - y.a) < 1e-5f;
		public static bool operator != (Color x, Color y) => !(x == y);
		public override bool Equals (object o) => o is Color c && this == c;
		public override int GetHashCode () => r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode ();
		/// <summary>
		/// Unity prints an RGBA prefix and fixed decimals; this drops both.
		/// </summary>
		public override string ToString () => $"({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static int CeilToInt (float f) => (int)Math.Ceiling (f);
		public static int FloorToInt (float f) => (int)Math.Floor (f);
		public static int RoundToInt (float f) => (int)Math.Round (f);
		public static float Log10 (float f) => (float)Math.Log10 (f);
		public static float Pow (float f, float p) => (float)Math.Pow (f, p);
		public static float Abs (float f) => Math.Abs (f);
		public static int Abs (int i) => Math.Abs (i);
		public static float Sin (float f) => (float)Math.Sin (f);
		public static float Cos (float f) => (float)Math.Cos (f);
	}

	public static class Random {
		static System.Random random = new System.Random ();

		// Seeds the draws so that a run can be repeated.
		public static void InitState (int seed) => random = new System.Random (seed);

		// The upper bound is left out; an empty range gives min.
		public static int Range (int min, int max) => max <= min ? min : random.Next (min, max);
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard output, where Unity sends the message to its log.
		/// </summary>
		public static void Log (object message) => Console.WriteLine (message);
	}
}
