// Stand-in for UnityEngine (Unity 3.5-4.2 API): value types and math (Vector2/3, Quaternion, Color, Rect,
// Ray, RaycastHit, LayerMask, Mathf, Random). This is NOT Unity: a small stand-in written for this project.
// Only the members the game uses are public; the rest that other stand-ins need is internal.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		internal static Vector2 Add(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		internal static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		internal Vector3 ToVector3() { return new Vector3(x, y, 0); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		internal static Vector3 one { get { return new Vector3(1, 1, 1); } }
		internal static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		internal Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? Mul(this, 1 / m) : zero; } }
		internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		internal static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		internal static Vector3 Mul(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static float Distance(Vector3 a, Vector3 b) { return Sub(a, b).magnitude; }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return Add(a, Mul(Sub(b, a), t)); }
		internal static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return Add(a, Mul(Sub(b, a), t)); }
		internal static Vector3 MoveTowards(Vector3 cur, Vector3 target, float maxDelta)
		{
			Vector3 d = Sub(target, cur);
			float m = d.magnitude;
			return m <= maxDelta || m == 0 ? target : Add(cur, Mul(d, maxDelta / m));
		}
		internal static bool Same(Vector3 a, Vector3 b) { return Sub(a, b).magnitude < 1e-5f; }
		internal Vector2 ToVector2() { return new Vector2(x, y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		internal float x, y, z, w;
		internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Color
	{
		internal float r, g, b, a;
		internal Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		internal static Color white { get { return new Color(1, 1, 1, 1); } }
		internal static Color black { get { return new Color(0, 0, 0, 1); } }
		internal static Color clear { get { return new Color(0, 0, 0, 0); } }
		internal static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
		internal static Color blue { get { return new Color(0, 0, 1, 1); } }
		internal static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		internal string Name
		{
			get
			{
				if (Eq(red)) return "red"; if (Eq(green)) return "green"; if (Eq(white)) return "white";
				if (Eq(black)) return "black"; if (Eq(clear)) return "clear"; if (Eq(yellow)) return "yellow";
				if (Eq(blue)) return "blue"; if (Eq(gray)) return "gray";
				return ToString();
			}
		}
		bool Eq(Color c) { return r == c.r && g == c.g && b == c.b && a == c.a; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		float _x, _y, _w, _h;
		internal Rect(float x, float y, float width, float height) { _x = x; _y = y; _w = width; _h = height; }
		public float x { get { return _x; } set { _x = value; } }
		public float y { get { return _y; } set { _y = value; } }
		public float width { get { return _w; } set { _w = value; } }
		public float height { get { return _h; } set { _h = value; } }
		public bool Contains(Vector3 point)
		{
			// A negative width or height is flipped here before the test, so such a rect can still
			// contain points; Unity's plain Contains(point) takes the bounds as given and flips
			// them only when allowInverse is true.
			float x0 = Math.Min(_x, _x + _w), x1 = Math.Max(_x, _x + _w), y0 = Math.Min(_y, _y + _h), y1 = Math.Max(_y, _y + _h);
			return point.x >= x0 && point.x < x1 && point.y >= y0 && point.y < y1;
		}
	}

	public struct Ray
	{
		internal Vector3 origin, direction;
		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		internal Vector3 GetPoint(float d) { return Vector3.Add(origin, Vector3.Mul(direction, d)); }
	}

	public struct RaycastHit
	{
		internal Collider _collider;
		internal Vector3 point;
		internal float distance;
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }
		internal Collider collider { get { return _collider; } }
	}

	public struct LayerMask
	{
		static readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>
		{ "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0 && layerName != "") return i;
			if (names.Count >= 32 || string.IsNullOrEmpty(layerName)) return -1;
			// An unknown name is added here as a new layer and its index returned, while fewer
			// than 32 names exist; Unity's NameToLayer adds no layer and returns -1 for any name
			// not defined.
			names.Add(layerName);
			return names.Count - 1;
		}
		internal static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
	}

	public static class Mathf
	{
		internal const float PI = (float)Math.PI;
		internal const float Epsilon = 1.401298E-45f;
		internal const float Infinity = float.PositiveInfinity;
		internal const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static bool Approximately(float a, float b) { return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), 1.121039E-44f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		internal static int Min(int a, int b) { return a < b ? a : b; }
		internal static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		internal static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		internal static float Floor(float f) { return (float)Math.Floor(f); }
		internal static float Ceil(float f) { return (float)Math.Ceiling(f); }
		internal static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		internal static float Sin(float f) { return (float)Math.Sin(f); }
		internal static float Cos(float f) { return (float)Math.Cos(f); }
		internal static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		internal static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		internal static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		internal static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
		internal static float MoveTowards(float cur, float target, float maxDelta) { return Math.Abs(target - cur) <= maxDelta ? target : cur + Math.Sign(target - cur) * maxDelta; }
	}

	// seedable xorshift generator; the same seed gives the same run
	public static class Random
	{
		static int _seed;
		static uint _s = 1;
		public static int seed { get { return _seed; } set { _seed = value; _s = (uint)value * 2654435761u ^ 0x9E3779B9u; if (_s == 0) _s = 1; } }
		static uint Next() { _s ^= _s << 13; _s ^= _s >> 17; _s ^= _s << 5; return _s; }
		internal static float value { get { return (Next() >> 8) / 16777215f; } }
		public static int Range(int min, int max) { return max > min ? min + (int)(Next() % (uint)(max - min)) : min; }
		internal static float Range(float min, float max) { return min + (max - min) * value; }
		public static int RandomRange(int min, int max) { return Range(min, max); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
	}
}
