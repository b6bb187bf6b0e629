// Stand-in for the Unity engine's player loop, scene loading, input, GUI buttons and application
// calls. The host program (the example, or a test) registers a builder per scene, sets the input
// and calls Frame; the engine itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Where Debug.Log writes.</summary>
		public static Action<string> log = Console.WriteLine;
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		/// <summary>Scene names by build index.</summary>
		public static List<string> buildOrder = new List<string>();
		internal static string pendingLevel;
		/// <summary>A scene that was asked for and has no builder.</summary>
		public static string unknownLevel;
		static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
		/// <summary>The GUI buttons drawn in the last frame.</summary>
		public static List<KeyValuePair<Rect, string>> buttons = new List<KeyValuePair<Rect, string>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Every live object of the running scene, in creation order.</summary>
		public static GameObject[] Objects { get { return all.ToArray(); } }

		public static void Register(string scene, Action build)
		{
			builders[scene] = build;
			if (!buildOrder.Contains(scene)) buildOrder.Add(scene);
		}

		/// <summary>Takes an object and its children out of the running scene, as a prefab.</summary>
		public static GameObject Prefab(GameObject g)
		{
			foreach (Transform t in g.transform.Tree())
				all.Remove(t.gameObject);
			g.prefab = true;
			return g;
		}

		/// <summary>Clears the scene, except what was kept with DontDestroyOnLoad (unless
		/// everything is asked), and builds the named one. False when no builder has that name.</summary>
		public static bool Load(string scene, bool everything = false)
		{
			if (!builders.ContainsKey(scene))
			{
				unknownLevel = scene;
				return false;
			}
			foreach (GameObject g in all.ToArray())
				if (everything || !g.transform.root.gameObject.keep) Kill(g);
			Application.loadedLevelName = scene;
			Application.loadedLevel = buildOrder.IndexOf(scene);
			builders[scene]();
			return true;
		}

		/// <summary>One frame: Start for new scripts, Update, trigger enters, OnGUI, audio, the
		/// destroys, then a scene switch if one was asked for.</summary>
		public static void Frame()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in Behaviours())
					if (!b.started && b.enabled)
					{
						b.started = any = true;
						Call(b, "Start");
					}
			}
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled) Call(b, "Update");
			Triggers();
			buttons.Clear();
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled) Call(b, "OnGUI");
			foreach (GameObject g in all.ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is AudioSource) ((AudioSource)c).Advance(Time.deltaTime);
			foreach (Object o in destroyQueue.ToArray())
				Kill(o);
			destroyQueue.Clear();
			Input.EndFrame();
			if (pendingLevel != null)
			{
				string scene = pendingLevel;
				pendingLevel = null;
				Load(scene);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in all.ToArray())
				foreach (Component c in g.components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		static void Call(Component c, string method)
		{
			MethodInfo m = Find(c.GetType(), method, null, false);
			if (m != null) Invoke(c, m, null);
		}

		/// <summary>Calls the script method, with the value where it takes one; the script's own
		/// exception comes out as it was thrown.</summary>
		internal static void Invoke(Component c, MethodInfo m, object value)
		{
			try
			{
				m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>The script method of that name, private ones and those of base classes too:
		/// with a value, one that takes it (or none); without, one that takes none.</summary>
		internal static MethodInfo Find(Type type, string method, object value, bool hasValue)
		{
			string key = type.FullName + "." + method + "/" + (hasValue ? (value == null ? "null" : value.GetType().FullName) : "");
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0 && found == null) found = m;
					if (hasValue && p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value)))
					{
						found = m;
						break;
					}
				}
			methods[key] = found;
			return found;
		}

		/// <summary>OnTriggerEnter to both objects when two boxes start to overlap, one is a trigger
		/// and one has a Rigidbody.</summary>
		static void Triggers()
		{
			List<BoxCollider> boxes = Physics.Boxes().ToList();
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> enter = new List<KeyValuePair<Collider, Collider>>();
			foreach (BoxCollider a in boxes)
			{
				if (a.gameObject.GetComponent<Rigidbody>() == null) continue;
				foreach (BoxCollider b in boxes)
				{
					if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
					if (now.Contains(new KeyValuePair<Collider, Collider>(b, a))) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (!touching.Contains(pair) && !touching.Contains(new KeyValuePair<Collider, Collider>(b, a))) enter.Add(pair);
				}
			}
			touching = now;
			foreach (KeyValuePair<Collider, Collider> p in enter)
			{
				p.Key.gameObject.Receive("OnTriggerEnter", p.Value, true);
				p.Value.gameObject.Receive("OnTriggerEnter", p.Key, true);
			}
		}

		static void Kill(Object o)
		{
			if (o.destroyed) return;
			Component comp = o as Component;
			if (comp != null)
			{
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			GameObject g = (GameObject)o;
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			foreach (Transform t in g.transform.Tree())
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components)
					c.destroyed = true;
				all.Remove(t.gameObject);
			}
		}

		/// <summary>Copies an object with its children and components; references inside the
		/// copied tree point at the copies.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (Object k in map.Values.ToArray())
			{
				if (!(k is Component) || k is Transform) continue;
				for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(k);
						Object r;
						if (v is Object && map.TryGetValue((Object)v, out r))
							f.SetValue(k, r);
						else if (v is Array)
						{
							Array a = (Array)((Array)v).Clone();
							for (int i = 0; i < a.Length; i++)
								if (a.GetValue(i) is Object && map.TryGetValue((Object)a.GetValue(i), out r)) a.SetValue(r, i);
							f.SetValue(k, a);
						}
					}
			}
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component k = (Component)c.Copy();
				k.gameObject = dst;
				if (k is MonoBehaviour) ((MonoBehaviour)k).started = false;
				dst.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in src.transform.children)
			{
				Transform t = CloneTree(child.gameObject, map).transform;
				t.parentTransform = dst.transform;
				dst.transform.children.Add(t);
			}
			return dst;
		}
	}

	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Mouse and keys as the host sets them for the frame; there is no touch screen.</summary>
	public static class Input
	{
		static bool button, wasButton;
		static Vector3 mouse;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown(int b) { return b == 0 && button && !wasButton; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && !button && wasButton; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int i) { throw new ArgumentOutOfRangeException("i", "no touches"); }

		/// <summary>Host side: the mouse for this frame (pixels from the bottom left).</summary>
		public static void SetMouse(Vector3 position, bool pressed) { mouse = position; button = pressed; }
		/// <summary>Host side: the keys held this frame.</summary>
		public static void SetKeys(params KeyCode[] held) { keys = new HashSet<KeyCode>(held); }
		internal static void EndFrame() { wasButton = button; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int levelCount { get { return Host.buildOrder.Count; } }
		/// <summary>The scene switches at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		public static void LoadLevel(int index) { LoadLevel(Host.buildOrder[index]); }
		public static void LoadLevelAsync(string name) { LoadLevel(name); }
	}

	public class GUISkin : Object { }

	public static class GUI
	{
		public static GUISkin skin;
		/// <summary>True in the frame the mouse is released inside the rect (GUI space: from the
		/// top left).</summary>
		public static bool Button(Rect r, string text)
		{
			Host.buttons.Add(new KeyValuePair<Rect, string>(r, text));
			return Input.GetMouseButtonUp(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}
}

namespace UnityEngine.Cloud.Analytics
{
	/// <summary>Stand-in for the analytics service: nothing is sent.</summary>
	public static class UnityAnalytics
	{
		public static void StartSDK(string projectId) { }
	}
}
