// Stand-in for the Unity engine's scene objects and components (UnityEngine), not the engine itself:
// only the members the scripts in src/ call, plus the few a host needs to build a scene and run its
// frames. World position = parent's position + localPosition; no rotation, no scale.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		/// <summary>Copies a GameObject with its children and components at position; the copy joins the scene.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = source.Copy();
			copy.transform.position = position;
			return original is GameObject ? copy : copy.components_[source.components_.IndexOf((Component)original)];
		}

		/// <summary>The components of type T of every object in the scene that is active, depth first.</summary>
		public static T[] FindObjectsOfType<T>() {
			List<T> found = new List<T>();
			foreach(GameObject root in GameObject.sceneRoots.ToArray()) {
				root.Collect(found);
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object {
		/// <summary>The scene: every object without a parent. A prefab is taken out of it.</summary>
		public static readonly List<GameObject> sceneRoots = new List<GameObject>();

		internal readonly List<Component> components_ = new List<Component>();
		private bool active_ = true;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			AddComponent(typeof(Transform));
			sceneRoots.Add(this);
			foreach(Type t in components) {
				AddComponent(t);
			}
		}

		public Transform transform { get { return (Transform)components_[0]; } }

		public void SetActive(bool value) { active_ = value; }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components_.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>() { return components_.OfType<T>().FirstOrDefault(); }

		/// <summary>The first active object in the scene with this name.</summary>
		public static GameObject Find(string name) {
			return FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
		}

		/// <summary>Calls the named method, public or not, on each behaviour of this object that has it.</summary>
		public void SendMessage(string methodName) {
			foreach(MonoBehaviour b in components_.OfType<MonoBehaviour>().ToArray()) {
				MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if(m != null) {
					m.Invoke(b, null);
				}
			}
		}

		/// <summary>Adds the components of type T of this object and all below it, while active.</summary>
		internal void Collect<T>(List<T> found) {
			if(!active_) return;
			found.AddRange(components_.OfType<T>());
			foreach(Transform child in transform.children_.ToArray()) {
				child.gameObject.Collect(found);
			}
		}

		internal GameObject Copy() {
			GameObject copy = new GameObject(name);
			copy.active_ = active_;
			copy.transform.localPosition = transform.localPosition;
			foreach(Component c in components_.Skip(1)) {
				Component k = c.Clone();
				k.gameObject = copy;
				copy.components_.Add(k);
			}
			foreach(Transform child in transform.children_) {
				child.gameObject.Copy().transform.Attach(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		/// <summary>The components of type T on this object and all active ones below it.</summary>
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			gameObject.Collect(found);
			return found.ToArray();
		}

		internal Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class Transform : Component {
		public Vector3 localPosition;
		private Transform parent_;
		internal readonly List<Transform> children_ = new List<Transform>();

		public Vector3 position {
			get { return parent_ == null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ == null ? value : value - parent_.position; }
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent {
			get { return parent_; }
			set {
				Vector3 p = position;
				Attach(value);
				position = p;
			}
		}

		/// <summary>A direct child by name, inactive ones too.</summary>
		public Transform Find(string name) { return children_.FirstOrDefault(c => c.name == name); }
		public Transform FindChild(string name) { return Find(name); }

		internal void Attach(Transform p) {
			if(parent_ == null) GameObject.sceneRoots.Remove(gameObject); else parent_.children_.Remove(this);
			parent_ = p;
			if(p == null) GameObject.sceneRoots.Add(gameObject); else p.children_.Add(this);
		}
	}

	public class Behaviour : Component {}
	public class MonoBehaviour : Behaviour {}

	public class Renderer : Component {
		public bool enabled = true;
	}
	public class SpriteRenderer : Renderer {}
	public class MeshRenderer : Renderer {}

	public class TextMesh : Component {
		public string text = "";
		public Color color;
	}

	public class Collider : Component {}
	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class AudioClip : Object {}

	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("[sound] " + clip.name); }
	}

	public class Texture : Object {}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) {}
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public static class Resources {
		/// <summary>Reads Resources/NAME.xml beside the program as a TextAsset; null where there is none.</summary>
		public static Object Load(string path, Type systemTypeInstance) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
		}
	}
}
