// Stand-in for the Unity engine: vectors, rotations, colours and the other value types the scripts use.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode (); }

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp (t, 0, 1); }

		// Critically damped spring toward target, reaching it in about smoothTime seconds.
		public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			smoothTime = Mathf.Max (0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * Time.deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			Vector3 temp = (currentVelocity + change * omega) * Time.deltaTime;
			currentVelocity = (currentVelocity - temp * omega) * exp;
			// Unlike Unity's SmoothDamp, this takes no maxSpeed and has no check that stops the
			// result overshooting the target in a single step.
			return target + (change + temp) * exp;
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		static Quaternion AxisAngle (Vector3 axis, float degrees)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin (half);
			return new Quaternion (axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos (half));
		}

		// Rotates about z first, then x, then y.
		public static Quaternion Euler (float x, float y, float z)
		{
			return AxisAngle (Vector3.up, y) * AxisAngle (Vector3.right, x) * AxisAngle (Vector3.forward, z);
		}

		public static Quaternion Euler (Vector3 euler) { return Euler (euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 right = this * Vector3.right, up = this * Vector3.up, fwd = this * Vector3.forward;
				// Matrix entries m[row][column], with the columns the rotated axes.
				double m12 = fwd.y, m02 = fwd.x, m22 = fwd.z, m10 = right.y, m11 = up.y;
				double ex = Math.Asin (Math.Max (-1, Math.Min (1, -m12))), ey, ez;
				if (Math.Abs (m12) < 0.99999) {
					ey = Math.Atan2 (m02, m22);
					ez = Math.Atan2 (m10, m11);
				} else {
					ey = Math.Atan2 (-right.z, right.x);
					ez = 0;
				}
				return new Vector3 (Wrap (ex), Wrap (ey), Wrap (ez));
			}
		}

		static float Wrap (double radians)
		{
			float degrees = (float)(radians * 180.0 / Math.PI) % 360f;
			if (degrees < 0)
				degrees += 360f;
			if (degrees >= 360f)
				degrees -= 360f;
			return degrees + 0f;
		}

		public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }

		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0)
				return identity;
			Vector3 r = Vector3.Cross (upwards, f).normalized;
			if (r.sqrMagnitude == 0)
				r = Vector3.Cross (Math.Abs (f.x) < 0.9f ? Vector3.right : Vector3.up, f).normalized;
			Vector3 u = Vector3.Cross (f, r);
			return FromAxes (r, u, f);
		}

		static Quaternion FromAxes (Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			if (trace > 0) {
				float s = (float)Math.Sqrt (trace + 1) * 2;
				return new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt (1 + r.x - u.y - f.z) * 2;
				return new Quaternion (0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z) {
				float s = (float)Math.Sqrt (1 + u.y - r.x - f.z) * 2;
				return new Quaternion ((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt (1 + f.z - r.x - u.y) * 2;
			return new Quaternion ((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) {
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			double wa = 1 - t, wb = t;
			if (dot < 0.9995) {
				double angle = Math.Acos (dot), sin = Math.Sin (angle);
				wa = Math.Sin ((1 - t) * angle) / sin;
				wb = Math.Sin (t * angle) / sin;
			}
			Quaternion q = new Quaternion ((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
			float n = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);

		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static int Max (int a, int b) { return Math.Max (a, b); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static int Min (int a, int b) { return Math.Min (a, b); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp (t, 0, 1); }

		public static float LerpAngle (float a, float b, float t)
		{
			float delta = (b - a) % 360f;
			if (delta < 0)
				delta += 360f;
			if (delta > 180f)
				delta -= 360f;
			return a + delta * Clamp (t, 0, 1);
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, here and again on every Host.Reset, so each run draws the same numbers.
		/// Unity seeds its generator differently at each startup.
		/// </summary>
		internal static System.Random generator = new System.Random (0);

		public static int Range (int min, int max) { return max <= min ? min : generator.Next (min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, whereas Unity's float Range
		/// can return max.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color (0, 0, 0, 1); } }
		public static Color white { get { return new Color (1, 1, 1, 1); } }

		public static Color operator + (Color a, Color b) { return new Color (a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator - (Color a, Color b) { return new Color (a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator * (Color a, float d) { return new Color (a.r * d, a.g * d, a.b * d, a.a * d); }
		public static Color operator / (Color a, float d) { return new Color (a.r / d, a.g / d, a.b / d, a.a / d); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains (Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 min { get { return center - size / 2; } }
		public Vector3 max { get { return center + size / 2; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	/// <summary>
	/// Has no members, unlike Unity's RaycastHit, which carries the hit's point, normal, distance
	/// and collider.
	/// </summary>
	public struct RaycastHit { }
}
