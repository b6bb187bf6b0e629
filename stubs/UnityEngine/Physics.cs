// Stand-in for the Unity engine's physics and cameras: box colliders in their object's space,
// raycasts to the nearest box, sphere overlaps, box overlaps for triggers, and orthographic cameras
// over the screen's pixels. Only the members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public Vector3 center;

		internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }

		/// <summary>A point in the box's own space, measured from its centre.</summary>
		internal Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - worldCenter); }

		internal float Extent(Vector3 axis)
		{
			Quaternion r = transform.rotation;
			return (Mathf.Abs(Vector3.Dot(r * Vector3.right, axis)) * size.x + Mathf.Abs(Vector3.Dot(r * Vector3.up, axis)) * size.y
				+ Mathf.Abs(Vector3.Dot(r * Vector3.forward, axis)) * size.z) / 2;
		}

		/// <summary>Separating axis test of two boxes.</summary>
		internal bool Overlaps(BoxCollider o)
		{
			Vector3 d = o.worldCenter - worldCenter;
			if (d.magnitude > size.magnitude / 2 + o.size.magnitude / 2) return false;
			Quaternion a = transform.rotation, b = o.transform.rotation;
			Vector3[] ax = { a * Vector3.right, a * Vector3.up, a * Vector3.forward, b * Vector3.right, b * Vector3.up, b * Vector3.forward };
			List<Vector3> axes = new List<Vector3>(ax);
			for (int i = 0; i < 3; i++)
				for (int j = 3; j < 6; j++)
					axes.Add(Vector3.Cross(ax[i], ax[j]));
			foreach (Vector3 axis in axes)
			{
				if (axis.sqrMagnitude < 1e-6f) continue;
				Vector3 n = axis.normalized;
				if (Mathf.Abs(Vector3.Dot(d, n)) > Extent(n) + o.Extent(n)) return false;
			}
			return true;
		}
	}

	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		internal static IEnumerable<BoxCollider> Boxes()
		{
			foreach (GameObject g in Host.all.ToArray())
				foreach (Component c in g.components)
					if (c is BoxCollider && ((BoxCollider)c).enabled) yield return (BoxCollider)c;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

		/// <summary>The nearest box the ray enters within maxDistance; a box the ray starts in is
		/// not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (BoxCollider b in Boxes())
			{
				Vector3 o = b.ToLocal(ray.origin), d = Quaternion.Inverse(b.transform.rotation) * ray.direction;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { b.size.x / 2, b.size.y / 2, b.size.z / 2 };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Math.Abs(dd[i]) < 1e-9f)
					{
						if (Math.Abs(oo[i]) > hh[i]) far = float.NegativeInfinity;
						continue;
					}
					float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near > 0 && near <= best)
				{
					best = near;
					hit.collider = b;
				}
			}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (BoxCollider b in Boxes())
			{
				Vector3 p = b.ToLocal(position);
				Vector3 c = new Vector3(Mathf.Clamp(p.x, -b.size.x / 2, b.size.x / 2), Mathf.Clamp(p.y, -b.size.y / 2, b.size.y / 2), Mathf.Clamp(p.z, -b.size.z / 2, b.size.z / 2));
				if ((p - c).magnitude <= radius) found.Add(b);
			}
			return found.ToArray();
		}
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	/// <summary>Orthographic: a screen point becomes a ray along the camera's forward.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Host.all)
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled && g.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			float vx = (p.x / Screen.width - rect.x) / rect.width * 2 - 1, vy = (p.y / Screen.height - rect.y) / rect.height * 2 - 1;
			Transform t = transform;
			return new Ray(t.position + t.right * (vx * orthographicSize * aspect) + t.up * (vy * orthographicSize), t.forward);
		}

		/// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float vx = (l.x / (orthographicSize * aspect) + 1) / 2, vy = (l.y / orthographicSize + 1) / 2;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, l.z);
		}
	}
}
