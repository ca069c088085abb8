/*
 * Stand-in for the engine's math types: Vector2, Vector3, Quaternion (left-handed, degrees, euler
 * order Z, X, Y), Matrix4x4, Rect, Color, Mathf and Random. Arithmetic is handed to System.Numerics.
 */
using System;
using SN = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		/// <summary>
		/// The stub takes the absolute value of the dot product, so a quaternion and its negation
		/// (the same rotation) compare equal; Unity compares the signed dot product, so they
		/// compare unequal there.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
		public override int GetHashCode() { return HashCode.Combine(x, y); }
		public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal Vector3(SN.Vector3 v) : this(v.X, v.Y, v.Z)
		{
		}

		internal SN.Vector3 N { get { return new SN.Vector3(x, y, z); } }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float magnitude { get { return N.Length(); } }
		public float sqrMagnitude { get { return N.LengthSquared(); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public static float Dot(Vector3 a, Vector3 b) { return SN.Vector3.Dot(a.N, b.N); }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(SN.Vector3.Cross(a.N, b.N)); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Unscale(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		// Unsigned angle in degrees.
		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < 1e-15f)
				return 0f;
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f);
			return (float)(Math.Acos(dot) * 180.0 / Math.PI);
		}

		public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		internal Quaternion(SN.Quaternion q) : this(q.X, q.Y, q.Z, q.W)
		{
		}

		internal SN.Quaternion N { get { return new SN.Quaternion(x, y, z, w); } }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		internal Quaternion Normalized()
		{
			if (x == 0 && y == 0 && z == 0 && w == 0)
				return identity;
			return new Quaternion(SN.Quaternion.Normalize(N));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.N * b.N); }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return new Vector3(SN.Vector3.Transform(v.N, q.N)); }
		public static bool operator ==(Quaternion a, Quaternion b) { return Math.Abs(SN.Quaternion.Dot(a.N, b.N)) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(SN.Quaternion.Inverse(q.N)); }

		// Rotation about Z, then X, then Y, in degrees.
		public static Quaternion Euler(float x, float y, float z)
		{
			const float rad = (float)(Math.PI / 180.0);
			return new Quaternion(SN.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			if (forward.sqrMagnitude < 1e-12f)
				return identity;
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f)
				r = Vector3.Cross(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Columns right, up, forward form the rotation matrix.
			SN.Matrix4x4 m = new SN.Matrix4x4(
				r.x, r.y, r.z, 0,
				u.x, u.y, u.z, 0,
				f.x, f.y, f.z, 0,
				0, 0, 0, 1);
			return new Quaternion(SN.Quaternion.Normalize(SN.Quaternion.CreateFromRotationMatrix(m)));
		}

		// Euler angles in degrees, each in 0..360.
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 right = this * Vector3.right;
				Vector3 up = this * Vector3.up;
				Vector3 fwd = this * Vector3.forward;
				// The columns of the rotation matrix are right, up and forward.
				double sx = Math.Clamp(-fwd.y, -1.0, 1.0);
				double ex = Math.Asin(sx);
				double ey, ez;
				if (Math.Abs(sx) < 0.9999)
				{
					ey = Math.Atan2(fwd.x, fwd.z);
					ez = Math.Atan2(right.y, up.y);
				}
				else
				{
					ey = Math.Atan2(-right.z, right.x);
					ez = 0;
				}
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
		}

		private static float Wrap(double radians)
		{
			float degrees = (float)(radians * 180.0 / Math.PI);
			degrees %= 360f;
			if (degrees < 0)
				degrees += 360f;
			if (degrees >= 360f)
				degrees -= 360f;
			return degrees;
		}

		public override bool Equals(object other) { return other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
		/// <summary>
		/// Prints the euler angles in degrees; Unity's Quaternion.ToString prints the x, y, z and w
		/// components instead.
		/// </summary>
		public override string ToString() { return eulerAngles.ToString(); }
	}

	public struct Matrix4x4
	{
		internal SN.Matrix4x4 m;

		internal static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Matrix4x4 result;
			result.m = SN.Matrix4x4.CreateScale(scale.N) * SN.Matrix4x4.CreateFromQuaternion(rotation.N) * SN.Matrix4x4.CreateTranslation(position.N);
			return result;
		}

		public Matrix4x4 inverse
		{
			get
			{
				Matrix4x4 result;
				SN.Matrix4x4.Invert(m, out result.m);
				return result;
			}
		}

		/// <summary>
		/// System.Numerics Vector3.Transform applies the full matrix but never divides by the
		/// resulting w, so a perspective matrix gives other results than Unity's MultiplyPoint,
		/// which does divide by w; for matrices built by TRS the two agree.
		/// </summary>
		public Vector3 MultiplyPoint(Vector3 point)
		{
			return new Vector3(SN.Vector3.Transform(point.N, m));
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		/// <summary>
		/// Compares each channel exactly; Unity's Color equality goes through Vector4 and treats
		/// nearly equal colors as equal.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public override bool Equals(object other) { return other is Color c && this == c; }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>
		/// NextDouble never returns 1, so this stays in 0 up to but excluding 1 and the float Range
		/// below never quite reaches max, whereas Unity documents both ends as included.
		/// </summary>
		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}

		// Maximum excluded.
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
