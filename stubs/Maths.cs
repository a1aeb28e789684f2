// Stand-in for the game engine's maths types (UnityEngine): vectors, rotations, colours, rects,
// Mathf and a seeded Random. Written from what src/ calls; left-handed, y up, z forward, degrees.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }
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
		public Vector3(float x, float y) : this(x, y, 0) { }

		public float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : throw new IndexOutOfRangeException(); }
			set
			{
				if (i == 0) x = value;
				else if (i == 1) y = value;
				else if (i == 2) z = value;
				else throw new IndexOutOfRangeException();
			}
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this / length : zero;
			}
		}

		public static Vector3 operator +(Vector3 first, Vector3 second) { return new Vector3(first.x + second.x, first.y + second.y, first.z + second.z); }
		public static Vector3 operator -(Vector3 first, Vector3 second) { return new Vector3(first.x - second.x, first.y - second.y, first.z - second.z); }
		public static Vector3 operator -(Vector3 vector) { return new Vector3(-vector.x, -vector.y, -vector.z); }
		public static Vector3 operator *(Vector3 vector, float factor) { return new Vector3(vector.x * factor, vector.y * factor, vector.z * factor); }
		public static Vector3 operator *(float factor, Vector3 vector) { return vector * factor; }
		public static Vector3 operator /(Vector3 vector, float divisor) { return new Vector3(vector.x / divisor, vector.y / divisor, vector.z / divisor); }
		public static bool operator ==(Vector3 first, Vector3 second) { return (first - second).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 first, Vector3 second) { return !(first == second); }
		public override bool Equals(object other) { return other is Vector3 vector && this == vector; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }

		public static float Dot(Vector3 first, Vector3 second) { return first.x * second.x + first.y * second.y + first.z * second.z; }
		public static Vector3 Cross(Vector3 first, Vector3 second)
		{
			return new Vector3(first.y * second.z - first.z * second.y, first.z * second.x - first.x * second.z, first.x * second.y - first.y * second.x);
		}
		public static Vector3 Scale(Vector3 first, Vector3 second) { return new Vector3(first.x * second.x, first.y * second.y, first.z * second.z); }
		public static float Distance(Vector3 first, Vector3 second) { return (first - second).magnitude; }
		public static float Magnitude(Vector3 vector) { return vector.magnitude; }
		public static Vector3 Lerp(Vector3 from, Vector3 to, float share) { return from + (to - from) * Mathf.Clamp01(share); }
		public static Vector3 Project(Vector3 vector, Vector3 onto)
		{
			float square = Dot(onto, onto);
			return square < 1e-12f ? zero : onto * (Dot(vector, onto) / square);
		}
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x + 0f == 0 ? 0 : x, y == 0 ? 0 : y, z == 0 ? 0 : z); }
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
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 unit = axis.normalized;
			double half = angle * Mathf.Deg2Rad / 2;
			float sine = (float)Math.Sin(half);
			return new Quaternion(unit.x * sine, unit.y * sine, unit.z * sine, (float)Math.Cos(half));
		}

		// Turns about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Inverse(Quaternion rotation) { return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 ahead = forward.normalized;
			if (ahead.sqrMagnitude < 1e-10f) return identity;
			Vector3 side = Vector3.Cross(up, ahead);
			if (side.sqrMagnitude < 1e-10f) side = Vector3.Cross(Math.Abs(ahead.y) < 0.9f ? Vector3.up : Vector3.forward, ahead);
			side = side.normalized;
			Vector3 top = Vector3.Cross(ahead, side);
			return FromColumns(side, top, ahead);
		}

		static Quaternion FromColumns(Vector3 column0, Vector3 column1, Vector3 column2)
		{
			float m00 = column0.x, m10 = column0.y, m20 = column0.z, m01 = column1.x, m11 = column1.y, m21 = column1.z, m02 = column2.x, m12 = column2.y, m22 = column2.z;
			float trace = m00 + m11 + m22;
			if (trace > 0)
			{
				float scale = (float)Math.Sqrt(trace + 1) * 2;
				return new Quaternion((m21 - m12) / scale, (m02 - m20) / scale, (m10 - m01) / scale, 0.25f * scale);
			}
			if (m00 > m11 && m00 > m22)
			{
				float scale = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
				return new Quaternion(0.25f * scale, (m01 + m10) / scale, (m02 + m20) / scale, (m21 - m12) / scale);
			}
			if (m11 > m22)
			{
				float scale = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
				return new Quaternion((m01 + m10) / scale, 0.25f * scale, (m12 + m21) / scale, (m02 - m20) / scale);
			}
			float last = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
			return new Quaternion((m02 + m20) / last, (m12 + m21) / last, 0.25f * last, (m10 - m01) / last);
		}

		public static Quaternion operator *(Quaternion first, Quaternion second)
		{
			return new Quaternion(
				first.w * second.x + first.x * second.w + first.y * second.z - first.z * second.y,
				first.w * second.y + first.y * second.w + first.z * second.x - first.x * second.z,
				first.w * second.z + first.z * second.w + first.x * second.y - first.y * second.x,
				first.w * second.w - first.x * second.x - first.y * second.y - first.z * second.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 vector)
		{
			Vector3 axis = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 twice = 2 * Vector3.Cross(axis, vector);
			return vector + rotation.w * twice + Vector3.Cross(axis, twice);
		}

		// Angles in 0..360, for the z-x-y order of Euler.
		public Vector3 eulerAngles
		{
			get
			{
				float r02 = 2 * (x * z + w * y), r22 = 1 - 2 * (x * x + y * y), r12 = 2 * (y * z - w * x);
				float r10 = 2 * (x * y + w * z), r11 = 1 - 2 * (x * x + z * z), r00 = 1 - 2 * (y * y + z * z), r20 = 2 * (x * z - w * y);
				double aboutX = Math.Asin(Mathf.Clamp(-r12, -1, 1)), aboutY, aboutZ;
				if (Math.Abs(r12) < 0.99999f)
				{
					aboutY = Math.Atan2(r02, r22);
					aboutZ = Math.Atan2(r10, r11);
				}
				else
				{
					aboutY = Math.Atan2(-r20, r00);
					aboutZ = 0;
				}
				return new Vector3(Wrap(aboutX), Wrap(aboutY), Wrap(aboutZ));
			}
		}

		static float Wrap(double radians)
		{
			float degrees = (float)(radians * Mathf.Rad2Deg) % 360f;
			return degrees < 0 ? degrees + 360f : degrees;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			dir = direction.normalized;
		}
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#}, {3:0.#})", x, y, width, height); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		/// <summary>
		/// Unity's yellow is (1, 0.92, 0.016, 1); this stub gives pure (1, 1, 0, 1).
		/// </summary>
		public static Color yellow { get { return new Color(1, 1, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color Lerp(Color from, Color to, float share)
		{
			share = Mathf.Clamp01(share);
			return new Color(from.r + (to.r - from.r) * share, from.g + (to.g - from.g) * share, from.b + (to.b - from.b) * share, from.a + (to.a - from.a) * share);
		}
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs(float value) { return Math.Abs(value); }
		public static float Sign(float value) { return value >= 0 ? 1f : -1f; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float from, float to, float share) { return from + (to - from) * Clamp01(share); }
		public static float Asin(float value) { return (float)Math.Asin(value); }
		public static float Atan(float value) { return (float)Math.Atan(value); }
		public static float Tan(float value) { return (float)Math.Tan(value); }
		public static float Pow(float value, float power) { return (float)Math.Pow(value, power); }
		public static float Round(float value) { return (float)Math.Round(value); }
		public static float Floor(float value) { return (float)Math.Floor(value); }

		// Moves current a share of the way to target each frame, the frame's part of smoothTime
		// (all the way when smoothTime is shorter than the frame), and gives the speed of that move.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			// Unlike Unity's spring, this reads currentVelocity never and only writes it, so the
			// speed of one call does not carry into the next. With current 0, target 10, deltaTime
			// 0.1 and smoothTime 0.5, the share is 0.2, so it returns 2 and sets the velocity to
			// 20. A smoothTime of 0 makes the share infinite, which clamps to 1 and jumps straight
			// to target.
			float next = current + (target - current) * Clamp01(Time.deltaTime / smoothTime);
			currentVelocity = (next - current) / Time.deltaTime;
			return next;
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 7 at load and again by Engine.Reset, so every run draws the same sequence,
		/// unlike Unity, which seeds differently at each start.
		/// </summary>
		static System.Random generator = new System.Random(7);
		internal static void InitState(int seed) { generator = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, unlike Unity's float Range,
		/// which includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}
}
