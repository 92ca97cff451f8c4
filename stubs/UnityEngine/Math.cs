// Stand-in for the Unity engine's value types and maths (UnityEngine): only what the scripts call.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		/// <summary>Interpolates linearly, t clamped to 0..1: only where a move ends is ever checked.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion();
	}

	/// <summary>Keeps the translation and scale it is made from; nothing here draws with it.</summary>
	public struct Matrix4x4 {
		public Vector3 translation, scale;
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { translation = pos, scale = s }; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
		public static Color black { get { return new Color(0, 0, 0); } }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
	}

	public static class Random {
		private static readonly System.Random random_ = new System.Random();
		/// <summary>An int from min up to, not including, max.</summary>
		public static int Range(int min, int max) { return random_.Next(min, max); }
	}
}
