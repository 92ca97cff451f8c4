// The engine's part: loads the scene, calls Awake on every behaviour, then Start, then each frame of
// 1/30 s Update and OnGUI, as Unity does (the first frame runs at load); reads one command a line
// from standard input (see README).
using System;
using System.Globalization;
using UnityEngine;

public class Program {
	const float frameTime_ = 1f / 30f;
	public readonly Scene scene;

	public static void Main() {
		Program program = new Program();
		string line;
		while(!Application.hasQuit && (line = Console.ReadLine()) != null) {
			try {
				program.Run(line);
			} catch(Exception e) {
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
		if(Application.hasQuit) Console.WriteLine("the game quit");
	}

	public Program() {
		// The engine stand-in is global: each load starts it afresh.
		GameObject.sceneRoots.Clear();
		Input.touches = new Touch[0];
		Input.keys.Clear();
		Input.acceleration = new Vector3(0, 0, -1);
		Time.time = 0;
		Screen.width = 2560;
		Screen.height = 1600;
		TouchScreenKeyboard.current = null;
		Application.hasQuit = false;
		scene = new Scene();
		Send("Awake");
		Send("Start");
		Frame();
	}

	public void Run(string line) {
		Console.WriteLine("> " + line);
		int space = line.IndexOf(' ');
		string rest = space < 0 ? "" : line.Substring(space + 1);
		string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(space < 0 ? line : line.Substring(0, space)) {
			case "tap": Press(args[0], 0); break;
			case "hold": Press(args[0], Number(args[1])); break;
			case "key":
				Input.keys.Add(Enum.Parse<KeyCode>(args[0]));
				Frame();
				break;
			case "type":
				TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
				if(keyboard == null || !keyboard.active) {
					Console.WriteLine("no touch keyboard is open");
					break;
				}
				keyboard.text = rest;
				keyboard.done = true;
				keyboard.active = false;
				Frame();
				break;
			case "tilt":
				Input.acceleration = new Vector3(Number(args[0]), Number(args[1]), Number(args[2]));
				Frame();
				break;
			case "screen":
				Screen.width = int.Parse(args[0]);
				Screen.height = int.Parse(args[1]);
				Frame();
				break;
			case "wait": Frames(Number(args[0])); break;
			case "call":
				GameObject.Find(args[0]).SendMessage(args[1]);
				Frame();
				break;
			case "show": Show(); break;
			default: Console.WriteLine("commands: tap, hold, key, type, tilt, screen, wait, call, show"); break;
		}
	}

	/// <summary>Whether the object's position is on the screen.</summary>
	public static bool InView(Transform t) {
		Vector3 p = Camera.main.WorldToScreenPoint(t.position);
		return p.x >= 0 && p.x < Screen.width && p.y >= 0 && p.y < Screen.height;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Send(string message) {
		foreach(Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
			t.gameObject.SendMessage(message);
		}
	}

	static void Frame() {
		Time.deltaTime = frameTime_;
		Send("Update");
		GUI.drawnRects.Clear();
		Send("OnGUI");
		Time.time += frameTime_;
		Input.keys.Clear();
	}

	static void Frames(float seconds) {
		for(int i = 0; i < Math.Round(seconds / frameTime_); i++) Frame();
	}

	/// <summary>A touch begins on the named object where it now is, stays for the seconds given, and ends.</summary>
	static void Press(string name, float seconds) {
		GameObject target = GameObject.Find(name);
		if(target == null || !InView(target.transform)) {
			Console.WriteLine(name + " is not on the screen");
			return;
		}
		Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
		Input.touches = Touches(TouchPhase.Began, p);
		Frame();
		Input.touches = Touches(TouchPhase.Stationary, p);
		Frames(seconds);
		Input.touches = Touches(TouchPhase.Ended, p);
		Frame();
		Input.touches = new Touch[0];
	}

	static Touch[] Touches(TouchPhase phase, Vector3 p) {
		return new[] { new Touch { phase = phase, position = new Vector2(p.x, p.y) } };
	}

	/// <summary>Prints each object in view whose renderer is on, by its path, with its text for a text mesh, and GUI's rectangles.</summary>
	static void Show() {
		foreach(Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>()) {
			if(!r.enabled || !InView(r.transform)) continue;
			TextMesh text = r.GetComponent<TextMesh>();
			Console.WriteLine("  " + Path(r.transform) + (text == null ? "" : " \"" + text.text.Replace("\n", "\\n") + "\""));
		}
		foreach(Rect rect in GUI.drawnRects) {
			Console.WriteLine("  GUI rect " + rect.x + " " + rect.y + " " + rect.width + " " + rect.height);
		}
	}

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
