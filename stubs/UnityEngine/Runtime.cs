// Stand-in for the Unity engine's frame state, input, camera, physics and GUI (UnityEngine): what the
// scripts read, held in public fields that the host sets for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public static class Screen {
		public static int width = 2560;
		public static int height = 1600;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	public static class Application {
		/// <summary>A player build, not the editor.</summary>
		public static readonly bool isEditor = false;
		/// <summary>Set by Quit; the host ends its run.</summary>
		public static bool hasQuit;
		public static void Quit() { hasQuit = true; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum KeyCode { Escape, F1, F2, F3, F4, F5 }

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		/// <summary>(0, 0, -1): the device lying flat, screen up.</summary>
		public static Vector3 acceleration = new Vector3(0, 0, -1);
		/// <summary>The keys pressed and released in this frame.</summary>
		public static readonly List<KeyCode> keys = new List<KeyCode>();

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	/// <summary>Orthographic at the origin looking along +z, 10 world units high, as wide as the screen's aspect.</summary>
	public class Camera {
		public static readonly Camera main = new Camera();
		private const float viewHeight_ = 10f;

		public Ray ScreenPointToRay(Vector3 pixel) {
			float unit = viewHeight_ / Screen.height;
			return new Ray(new Vector3((pixel.x - Screen.width / 2f) * unit, (pixel.y - Screen.height / 2f) * unit, 0), new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 world) {
			float unit = viewHeight_ / Screen.height;
			return new Vector3(world.x / unit + Screen.width / 2f, world.y / unit + Screen.height / 2f, world.z);
		}
	}

	public static class Physics {
		/// <summary>Hits the nearest box collider in the scene whose box (position +/- size/2 in x and y) holds the ray's point.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			foreach(BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) {
				Vector3 p = box.transform.position;
				if(Math.Abs(ray.origin.x - p.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - p.y) <= box.size.y / 2
					&& (hit.collider == null || p.z < hit.collider.transform.position.z)) {
					hit.collider = box;
				}
			}
			return hit.collider != null;
		}
	}

	public enum TouchScreenKeyboardType { Default, NumberPad }

	/// <summary>Stays active until the host finishes it with a text: then done is true and active false.</summary>
	public class TouchScreenKeyboard {
		/// <summary>The keyboard opened last, for the host to finish.</summary>
		public static TouchScreenKeyboard current;
		public string text;
		public bool done;
		public bool active;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) {
			current = new TouchScreenKeyboard { text = text, active = true };
			return current;
		}
	}

	public static class GUI {
		public static Matrix4x4 matrix;
		/// <summary>The rectangles drawn in this frame, for the host to print.</summary>
		public static readonly List<Rect> drawnRects = new List<Rect>();

		public static void DrawTexture(Rect position, Texture image) { drawnRects.Add(position); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
