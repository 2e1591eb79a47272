// Stand-in for Unity's physics, kept plain: every collider is an axis-aligned box; rigidbodies integrate velocity
// under gravity and sweep the segment they travel for the first collider met (OnCollisionEnter / OnTriggerEnter).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public partial struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public partial class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		/// <summary>
		/// Every collider here is an axis-aligned box: the centre follows the transform, but the
		/// size is only scaled and never rotated, so a rotated collider keeps its unrotated box,
		/// unlike Unity, which tests the oriented shape.
		/// </summary>
		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
		}
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return Box(center, size); } }
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// A sphere is treated as its bounding cube, so casts and overlaps can hit its corners,
		/// unlike Unity, which tests the true sphere.
		/// </summary>
		public override Bounds bounds { get { return Box(center, Vector3.one * radius * 2); } }
	}
	public partial class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public override Bounds bounds
		{
			get
			{
				Mesh m = sharedMesh ?? GetComponent<MeshFilter>()?.mesh;
				return m == null ? base.bounds : Box(m.bounds.center, m.bounds.size);
			}
		}
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f, drag;
		public bool useGravity = true, isKinematic, freezeRotation;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		/// <summary>
		/// The position is ignored and no torque is applied in this stub, unlike Unity, which also
		/// spins the body when the force is off its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
		{
			Vector3 d = transform.position - position;
			if (d.magnitude > radius) return;
			// Here the upwards modifier only tilts the direction by a tenth of its value, unlike
			// Unity, which moves the apparent explosion centre down by that amount.
			AddForce((d.normalized + Vector3.up * upwardsModifier * 0.1f).normalized * force * (1 - d.magnitude / radius));
		}
	}

	public partial struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}
	public partial class Collision
	{
		public ContactPoint[] contacts;
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}
	public partial struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.rigidbody; } }
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		internal static IEnumerable<Collider> Colliders(int layerMask)
		{
			return StandIn.ActiveObjects().Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.GetComponents(typeof(Collider)).Cast<Collider>()).Where(c => c.enabled).ToList();
		}
		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (a == null || b == null) return;
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		/// <summary>Where a segment first enters a box: the distance along dir and the face normal.</summary>
		internal static bool Intersect(Bounds b, Vector3 origin, Vector3 dir, float maxDistance, out float dist, out Vector3 normal)
		{
			// A ray that starts inside a box hits it at distance 0 in this stub, unlike Unity,
			// which does not report colliders that contain the origin.
			float tMin = 0f, tMax = maxDistance;
			normal = Vector3.zero; dist = 0;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i], d = dir[i];
				if (Mathf.Abs(d) < 1e-7f) { if (o < min[i] || o > max[i]) return false; continue; }
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				Vector3 n = Vector3.zero; n[i] = -1;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; n[i] = 1; }
				if (t1 > tMin) { tMin = t1; normal = n; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			if (normal == Vector3.zero) normal = -dir.normalized;
			dist = tMin;
			return true;
		}
		internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, Func<Collider, bool> skip)
		{
			hit = default(RaycastHit);
			Vector3 dir = direction.normalized;
			float best = float.MaxValue;
			foreach (Collider c in Colliders(layerMask))
			{
				if (skip != null && skip(c)) continue;
				if (Intersect(c.bounds, origin, dir, maxDistance, out float d, out Vector3 n) && d < best)
				{
					best = d;
					hit = new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c };
				}
			}
			return best != float.MaxValue;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -5)
		{
			return Cast(origin, direction, out hit, maxDistance, layerMask, null);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -5)
		{
			return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = -5)
		{
			return Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = -5)
		{
			float len = (end - start).magnitude;
			int steps = Mathf.Max(1, Mathf.CeilToInt(len / Mathf.Max(radius, 0.1f)));
			// Triggers are left out, and the capsule is sampled as spheres spaced at the larger of
			// the radius and 0.1, unlike Unity, which tests the exact capsule and by default also
			// reports triggers.
			List<Collider> all = Colliders(layerMask).Where(c => !c.isTrigger).ToList();
			for (int i = 0; i <= steps; i++)
			{
				Vector3 p = Vector3.Lerp(start, end, (float)i / steps);
				if (all.Any(c => c.bounds.SqrDistance(p) <= radius * radius)) return true;
			}
			return false;
		}

		/// <summary>One physics step: each rigidbody moves and sweeps the segment it travelled.</summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime * Time.timeScale;
			if (dt <= 0) return;
			foreach (Rigidbody rb in StandIn.ActiveObjects().SelectMany(g => g.GetComponents(typeof(Rigidbody)).Cast<Rigidbody>()).ToList())
			{
				if (rb.destroyed || rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				if (rb.drag > 0) rb.velocity *= Mathf.Clamp01(1 - rb.drag * dt);
				Vector3 from = rb.transform.position, move = rb.velocity * dt;
				if (move == Vector3.zero) continue;
				Transform root = rb.transform.root;
				Collider[] mine = rb.GetComponentsInChildren(typeof(Collider)).Cast<Collider>().ToArray();
				RaycastHit hit;
				bool met = Cast(from, move, out hit, move.magnitude, -1, c => c.transform.root == root || mine.Any(m => ignored.Contains((m, c))));
				if (!met) { rb.transform.position = from + move; continue; }
				if (hit.collider.isTrigger)
				{
					rb.transform.position = from + move;
					foreach (Collider m in mine.Take(1)) { Send(rb.gameObject, "OnTriggerEnter", hit.collider); Send(hit.collider.gameObject, "OnTriggerEnter", m); }
					continue;
				}
				rb.transform.position = hit.point;
				Collider own = mine.FirstOrDefault();
				ContactPoint cp = new ContactPoint { point = hit.point, normal = hit.normal, thisCollider = own, otherCollider = hit.collider };
				Vector3 rel = rb.velocity;
				// A solid hit stops the body dead where it touched, with no bounce, friction or
				// rotation, and only OnCollisionEnter is ever sent, unlike Unity, which resolves
				// contacts and also sends Stay and Exit messages.
				rb.velocity = Vector3.zero;
				Send(rb.gameObject, "OnCollisionEnter", new Collision { contacts = new[] { cp }, collider = hit.collider, rigidbody = hit.collider.rigidbody, relativeVelocity = rel });
				if (own != null)
				{
					ContactPoint back = new ContactPoint { point = hit.point, normal = -hit.normal, thisCollider = hit.collider, otherCollider = own };
					Send(hit.collider.gameObject, "OnCollisionEnter", new Collision { contacts = new[] { back }, collider = own, rigidbody = rb, relativeVelocity = -rel });
				}
			}
		}
		static void Send(GameObject go, string message, object arg)
		{
			if (!go.destroyed) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static partial class StandIn
	{
		static partial void PhysicsStep() { Physics.Step(); }
	}

	public partial struct Vector3
	{
		public float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
	}
}
