// Stand-in for the Unity engine's object model: Object, GameObject, components, transforms and
// messages by name. Only the members the game's scripts call; the loop that runs them is in Host.cs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied in this stub: passing a component fails the cast,
			// whereas Unity clones the component's whole GameObject and returns the copy of that
			// component.
			GameObject copy = Host.Clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj != null) Host.destroyQueue.Add(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj is Component ? ((Component)obj).gameObject : (GameObject)obj;
			g.transform.root.gameObject.keep = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in Host.all)
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		internal Object Copy() { return (Object)MemberwiseClone(); }
		/// <summary>
		/// This stub returns the bare name, whereas Unity's ToString adds the type in brackets
		/// after the name.
		/// </summary>
		public override string ToString() { return name; }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, prefab;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Host.all.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T) return (T)c;
			return null;
		}
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		/// <summary>
		/// This stub compares the strings only, whereas Unity reports an error when the tag is not
		/// defined in the project.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public void SendMessage(string method) { Deliver(method, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { Deliver(method, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { Deliver(method, null, false, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { Deliver(method, value, true, options); }
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, false, options); }

		void Deliver(string method, object value, bool hasValue, SendMessageOptions options)
		{
			if (!Receive(method, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal void BroadcastMessage(string method, object value, bool hasValue, SendMessageOptions options)
		{
			bool got = false;
			foreach (Transform t in transform.Tree())
				got |= t.gameObject.Receive(method, value, hasValue);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}

		/// <summary>Calls the method of that name on every script of this object, private ones
		/// too. Returns whether any script had it.</summary>
		internal bool Receive(string method, object value, bool hasValue)
		{
			bool got = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo m = Host.Find(c.GetType(), method, value, hasValue);
				if (m == null) continue;
				got = true;
				Host.Invoke(c, m, value);
			}
			return got;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		/// <summary>
		/// The component's name is copied once here, so renaming the GameObject later leaves it
		/// stale; in Unity a component's name always reads the current GameObject's name.
		/// </summary>
		public GameObject gameObject { get { return owner; } internal set { owner = value; name = value.name; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Transform t in transform.Tree())
				foreach (Component c in t.gameObject.components)
					if (c is T) found.Add((T)c);
			return found.ToArray();
		}
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		public void SendMessage(string method) { gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { gameObject.SendMessage(method, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
		public void BroadcastMessage(string method) { gameObject.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value) { gameObject.BroadcastMessage(method, value); }
		public void BroadcastMessage(string method, SendMessageOptions options) { gameObject.BroadcastMessage(method, options); }
		public void SendMessageUpwards(string method) { SendMessageUpwards(method, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string method, object value) { SendMessageUpwards(method, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string method, SendMessageOptions options) { SendMessageUpwards(method, null, false, options); }
		void SendMessageUpwards(string method, object value, bool hasValue, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = transform; t != null; t = t.parent)
				got |= t.gameObject.Receive(method, value, hasValue);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + method + " has no receiver!");
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	/// <summary>Keeps position and rotation local to its parent; the world values follow the
	/// parent.</summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Transform root { get { return parent == null ? this : parent.root; } }
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}
		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 v) { position = position + rotation * v; }
		/// <summary>Turns about a world axis through its position; the angle is in radians.</summary>
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * 180 / Mathf.PI, axis) * rotation; }
		/// <summary>Turns about an axis given in its own space; the angle is in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle * 180 / Mathf.PI, axis); }

		/// <summary>
		/// Only direct children are matched by exact name in this stub, whereas Unity's Find also
		/// accepts a slash-separated path down through the hierarchy.
		/// </summary>
		public Transform Find(string n)
		{
			foreach (Transform c in children)
				if (c.gameObject.name == n) return c;
			return null;
		}
		public Transform FindChild(string n) { return Find(n); }

		internal IEnumerable<Transform> Tree()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform t in c.Tree())
					yield return t;
		}
	}

	public class Texture2D : Object { }

	public class Material : Object
	{
		public Texture2D mainTexture;
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// The getter here hands back the shared material itself, whereas Unity's material getter
		/// gives the renderer its own copy, so edits made through it here reach every renderer
		/// sharing that material.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
		public TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.log(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Host.log("Error: " + message); }
		/// <summary>
		/// Both DrawLine overloads have empty bodies in this stub, whereas Unity draws the line in
		/// the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Time
	{
		/// <summary>Every frame is 1/50 s.</summary>
		public static float deltaTime = 0.02f;
	}

	public static class LayerMask
	{
		/// <summary>The project's layer names, by number.</summary>
		public static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string n) { return Array.IndexOf(layerNames, n); }
	}
}
