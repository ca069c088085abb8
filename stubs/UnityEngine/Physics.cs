/*
 * Stand-in for the engine's physics: box colliders as oriented boxes on the object's world
 * transform, Physics.Raycast, and trigger contacts found each frame by sweeping the centre of
 * every collider whose object has a script with OnTriggerEnter from where it was last frame.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		private static int ids;
		internal readonly int id = ++ids;
		[NonSerialized] internal Vector3 lastCentre;
		[NonSerialized] internal int lastFrame = -1;

		public bool enabled = true;

		public Collider()
		{
			Physics.colliders.Add(this);
		}

		/// <summary>
		/// Only BoxCollider overrides this and Contains, so in this stub any other collider is
		/// never hit or entered, unlike Unity, where every collider shape takes part in raycasts
		/// and triggers.
		/// </summary>
		internal virtual bool Hits(Vector3 from, Vector3 to, out float t)
		{
			t = 0;
			return false;
		}

		internal virtual bool Contains(Vector3 point)
		{
			return false;
		}

		internal virtual Vector3 centre
		{
			get { return transform.position; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		internal override Vector3 centre
		{
			get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center); }
		}

		private Vector3 HalfExtents()
		{
			Vector3 scaled = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			return new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z));
		}

		// Where the segment from..to first meets the box, as a fraction t of its length.
		internal override bool Hits(Vector3 from, Vector3 to, out float t)
		{
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 origin = inverse * (from - centre);
			Vector3 direction = inverse * (to - from);
			Vector3 half = HalfExtents();
			float tMin = 0f;
			float tMax = 1f;
			t = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
				float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
				float h = axis == 0 ? half.x : axis == 1 ? half.y : half.z;
				if (Math.Abs(d) < 1e-9f)
				{
					if (Math.Abs(o) > h)
						return false;
					continue;
				}
				float t1 = (-h - o) / d;
				float t2 = (h - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			t = tMin;
			return true;
		}

		internal override bool Contains(Vector3 point)
		{
			return Hits(point, point, out float t);
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;

		public Transform transform
		{
			get { return collider ? collider.transform : null; }
		}
	}

	public static class Physics
	{
		internal static readonly List<Collider> colliders = new List<Collider>();
		private static readonly bool[,] ignored = new bool[32, 32];
		private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		// The layer collision matrix of the project's settings.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		// The nearest active, enabled box on a layer in the mask; boxes holding the origin are
		// not seen.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 unit = direction.normalized;
			Vector3 end = origin + unit * maxDistance;
			float nearest = float.MaxValue;
			foreach (Collider collider in Live())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0 || collider.Contains(origin))
					continue;
				if (collider.Hits(origin, end, out float t) && t * maxDistance < nearest)
				{
					nearest = t * maxDistance;
					hitInfo.distance = nearest;
					hitInfo.point = origin + unit * nearest;
					hitInfo.collider = collider;
				}
			}
			return hitInfo.collider != null;
		}

		private static List<Collider> Live()
		{
			colliders.RemoveAll(collider => collider.destroyed);
			return colliders.FindAll(collider => collider.enabled && collider.gameObject.activeInHierarchy);
		}

		internal static void Reset()
		{
			colliders.Clear();
			contacts.Clear();
			Array.Clear(ignored, 0, ignored.Length);
		}

		// Sweeps, then sends OnTriggerEnter to both sides of each contact that is new this frame.
		internal static void Step()
		{
			// Contacts come from one point, a collider's centre, crossing another box between
			// consecutive frames, with no isTrigger flag or Rigidbody needed. Unity raises
			// OnTriggerEnter only when the volumes overlap, one collider is a trigger and one side
			// has a Rigidbody. A collider not stepped the frame before sweeps zero length, so it
			// meets only boxes already holding its centre.
			List<Collider> live = Live();
			HashSet<(Collider, Collider)> hits = new HashSet<(Collider, Collider)>();
			foreach (Collider mover in live)
			{
				if (!Listens(mover.gameObject))
					continue;
				Vector3 now = mover.centre;
				Vector3 from = mover.lastFrame == Engine.frameCount - 1 ? mover.lastCentre : now;
				mover.lastCentre = now;
				mover.lastFrame = Engine.frameCount;
				foreach (Collider other in live)
				{
					if (other.gameObject == mover.gameObject || ignored[mover.gameObject.layer, other.gameObject.layer])
						continue;
					if (other.Hits(from, now, out float t))
						hits.Add(mover.id < other.id ? (mover, other) : (other, mover));
				}
			}
			HashSet<(Collider, Collider)> previous = contacts;
			contacts = hits;
			foreach ((Collider a, Collider b) in hits)
			{
				if (previous.Contains((a, b)))
					continue;
				Notify(a, b);
				Notify(b, a);
			}
		}

		private static bool Listens(GameObject go)
		{
			foreach (Component component in go.components)
				if (component is MonoBehaviour behaviour && Engine.Has(behaviour, "OnTriggerEnter", 1))
					return true;
			return false;
		}

		private static void Notify(Collider target, Collider other)
		{
			if (!target || !other)
				return;
			foreach (Component component in target.gameObject.components.ToArray())
				if (component is MonoBehaviour behaviour && !behaviour.destroyed)
					Engine.Call(behaviour, "OnTriggerEnter", other);
		}
	}
}
