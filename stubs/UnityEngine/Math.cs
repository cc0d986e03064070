// Stands in for Unity's math value types: Vector2/3/4, Quaternion, Matrix4x4, Color, Rect, Mathf, Random, Ray.
// They compute for real (Unity's conventions: left-handed, Euler order Z-X-Y, degrees).
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Fmt
	{
		public static string F(string iFormat, params float[] iValues)
		{
			string[] aAy = Array.ConvertAll(iValues, v => v.ToString(iFormat, CultureInfo.InvariantCulture));
			return string.Join(", ", aAy);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float iX, float iY) { x = iX; y = iY; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 v && x == v.x && y == v.y; }
		public override int GetHashCode() { return HashCode.Combine(x, y); }
		public override string ToString() { return "(" + Fmt.F("F1", x, y) + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float iX, float iY, float iZ) { x = iX; y = iY; z = iZ; }
		public Vector3(float iX, float iY) { x = iX; y = iY; z = 0; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
		public static Vector3 MoveTowards(Vector3 iFrom, Vector3 iTo, float iMaxDelta)
		{
			Vector3 aD = iTo - iFrom;
			float aLen = aD.magnitude;
			return aLen <= iMaxDelta || aLen == 0 ? iTo : iFrom + aD / aLen * iMaxDelta;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return "(" + Fmt.F("F1", x, y, z) + ")"; }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float iX, float iY, float iZ, float iW) { x = iX; y = iY; z = iZ; w = iW; }
		public static bool operator ==(Vector4 a, Vector4 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z, dw = a.w - b.w;
			return dx * dx + dy * dy + dz * dz + dw * dw < 9.99999944E-11f;
		}
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector4 v && x == v.x && y == v.y && z == v.z && w == v.w; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
		public override string ToString() { return "(" + Fmt.F("F1", x, y, z, w) + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float iX, float iY, float iZ, float iW) { x = iX; y = iY; z = iZ; w = iW; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion AngleAxis(float iAngle, Vector3 iAxis)
		{
			float aHalf = iAngle * Mathf.Deg2Rad * 0.5f;
			Vector3 v = iAxis.normalized * (float)Math.Sin(aHalf);
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(aHalf));
		}

		// Unity's order: about Z first, then X, then Y
		public static Quaternion Euler(float iX, float iY, float iZ)
		{
			return AngleAxis(iY, Vector3.up) * AngleAxis(iX, Vector3.right) * AngleAxis(iZ, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 v) { return Euler(v.x, v.y, v.z); }

		public Vector3 eulerAngles
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, this, Vector3.one);
				float aSinX = Mathf.Clamp(-m[1, 2], -1, 1);
				float aX = (float)Math.Asin(aSinX), aY, aZ;
				if (Math.Abs(aSinX) < 0.99999f)
				{
					aY = (float)Math.Atan2(m[0, 2], m[2, 2]);
					aZ = (float)Math.Atan2(m[1, 0], m[1, 1]);
				}
				else
				{
					aY = (float)Math.Atan2(-m[2, 0], m[0, 0]);
					aZ = 0;
				}
				return new Vector3(Wrap(aX), Wrap(aY), Wrap(aZ));
			}
			set { this = Euler(value); }
		}
		static float Wrap(float iRad)
		{
			float d = iRad * Mathf.Rad2Deg % 360f;
			return d < 0 ? d + 360f : d;
		}

		public static Quaternion LookRotation(Vector3 iForward, Vector3 iUp)
		{
			Vector3 f = iForward.normalized;
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(iUp, f).normalized;
			if (r == Vector3.zero) r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromAxes(r, u, f);
		}

		// the rotation whose matrix has the columns r, u, f
		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float aTrace = r.x + u.y + f.z;
			if (aTrace > 0)
			{
				float s = (float)Math.Sqrt(aTrace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float aDot = Dot(a, b);
			if (aDot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); aDot = -aDot; }
			float aWa = 1 - t, aWb = t;
			if (aDot < 0.9995f)
			{
				double aAngle = Math.Acos(aDot), aSin = Math.Sin(aAngle);
				aWa = (float)(Math.Sin(aWa * aAngle) / aSin);
				aWb = (float)(Math.Sin(aWb * aAngle) / aSin);
			}
			Quaternion q = new Quaternion(a.x * aWa + b.x * aWb, a.y * aWa + b.y * aWb, a.z * aWa + b.z * aWb, a.w * aWa + b.w * aWb);
			float n = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		// a quaternion that is not of length 1 (the game builds some by hand) rotates as its normalized self
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float n = Dot(q, q);
			if (n == 0) return v;
			if (Math.Abs(n - 1) > 1e-5f) { n = (float)Math.Sqrt(n); q = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n); }
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) { return o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
		public override string ToString() { return "(" + Fmt.F("F1", x, y, z, w) + ")"; }
	}

	// Column-major as Unity's: this[row, col] = m{row}{col}
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int iRow, int iCol]
		{
			get { return Unsafe.Add(ref m00, iRow + iCol * 4); }
			set { Unsafe.Add(ref m00, iRow + iCol * 4) = value; }
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 }; } }

		public static Matrix4x4 TRS(Vector3 iPos, Quaternion iRot, Vector3 iScale)
		{
			Vector3 r = iRot * new Vector3(iScale.x, 0, 0), u = iRot * new Vector3(0, iScale.y, 0), f = iRot * new Vector3(0, 0, iScale.z);
			return new Matrix4x4
			{
				m00 = r.x, m10 = r.y, m20 = r.z,
				m01 = u.x, m11 = u.y, m21 = u.z,
				m02 = f.x, m12 = f.y, m22 = f.z,
				m03 = iPos.x, m13 = iPos.y, m23 = iPos.z, m33 = 1
			};
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z + m03, m10 * v.x + m11 * v.y + m12 * v.z + m13, m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}

		// Gauss-Jordan; a singular matrix gives the zero matrix
		public Matrix4x4 inverse
		{
			get
			{
				Matrix4x4 a = this, r = identity;
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i, c]) > Math.Abs(a[p, c])) p = i;
					if (a[p, c] == 0) return zero;
					for (int j = 0; j < 4; j++)
					{
						float t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t;
						t = r[c, j]; r[c, j] = r[p, j]; r[p, j] = t;
					}
					float d = a[c, c];
					for (int j = 0; j < 4; j++) { a[c, j] /= d; r[c, j] /= d; }
					for (int i = 0; i < 4; i++)
					{
						if (i == c) continue;
						float f = a[i, c];
						for (int j = 0; j < 4; j++) { a[i, j] -= f * a[c, j]; r[i, j] -= f * r[c, j]; }
					}
				}
				return r;
			}
		}

		public override string ToString()
		{
			string s = "";
			for (int r = 0; r < 4; r++) s += Fmt.F("F5", this[r, 0], this[r, 1], this[r, 2], this[r, 3]).Replace(", ", "\t") + "\n";
			return s;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float iR, float iG, float iB, float iA) { r = iR; g = iG; b = iB; a = iA; }
		public Color(float iR, float iG, float iB) : this(iR, iG, iB, 1) { }

		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}

		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		public static Color operator *(float d, Color x) { return x * d; }
		public static Color operator /(Color x, float d) { return new Color(x.r / d, x.g / d, x.b / d, x.a / d); }
		public static bool operator ==(Color x, Color y) { return new Vector4(x.r, x.g, x.b, x.a) == new Vector4(y.r, y.g, y.b, y.a); }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && r == c.r && g == c.g && b == c.b && a == c.a; }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return "RGBA(" + Fmt.F("F3", r, g, b, a) + ")"; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float iX, float iY, float iWidth, float iHeight) { x = iX; y = iY; width = iWidth; height = iHeight; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public bool Contains(Vector3 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public override string ToString() { return "(x:" + x.ToString("F2", CultureInfo.InvariantCulture) + ", y:" + y.ToString("F2", CultureInfo.InvariantCulture) + ", width:" + width.ToString("F2", CultureInfo.InvariantCulture) + ", height:" + height.ToString("F2", CultureInfo.InvariantCulture) + ")"; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 iOrigin, Vector3 iDirection) { origin = iOrigin; direction = iDirection.normalized; }
		public override string ToString() { return "Origin: " + origin + ", Dir: " + direction; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float f, float iMin, float iMax) { return f < iMin ? iMin : f > iMax ? iMax : f; }
		public static float Clamp01(float f) { return Clamp(f, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		// one fixed seed, so that a run's random draws are the same on every machine
		static readonly System.Random sRand = new System.Random(1);
		// max exclusive
		public static int Range(int iMin, int iMax) { return iMax > iMin ? sRand.Next(iMin, iMax) : iMin; }
		// max inclusive
		public static float Range(float iMin, float iMax) { return iMin + (iMax - iMin) * (sRand.Next(0x1000001) / (float)0x1000000); }
	}
}
