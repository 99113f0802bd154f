// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, layers, raycasts and trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers and the project's own.
		static readonly string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null,
			"Ground", "Soldiers", "Disabled", "RaycastColliders", "Destructible Buildings", "Vegetation"
		};

		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : Array.IndexOf(names, layerName);
		}
	}

	// A collider's shape in the world: a sphere, or an axis-aligned box.
	internal struct Shape
	{
		internal bool sphere;
		internal Vector3 center;
		internal float radius;
		internal Bounds box;
	}

	// A plain collider uses the object's own unit box.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds
		{
			get { return GetShape().box; }
		}

		internal virtual Shape GetShape()
		{
			return BoxShape(Vector3.zero, Vector3.one);
		}

		internal Shape BoxShape(Vector3 center, Vector3 size)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
				Vector3 p = transform.TransformPoint(corner);
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			return new Shape { box = new Bounds((lo + hi) * 0.5f, hi - lo) };
		}

		internal bool InUse
		{
			get { return !gone && enabled && !host.isAsset && host.activeInHierarchy; }
		}
	}

	public sealed class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override Shape GetShape()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.position;
			return new Shape { sphere = true, center = c, radius = r, box = new Bounds(c, Vector3.one * (2f * r)) };
		}
	}

	// Unity's default controller: radius 0.5, height 2, around the object's position.
	public sealed class CharacterController : Collider
	{
		internal override Shape GetShape()
		{
			// A 1 by 2 by 1 box stands in for Unity's capsule, so its corners reach beyond the
			// area the capsule covers.
			return BoxShape(Vector3.zero, new Vector3(1f, 2f, 1f));
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Shape GetShape()
		{
			return BoxShape(center, size);
		}
	}

	public class Collision
	{
		internal Collider other;

		public Collider collider
		{
			get { return other; }
		}
	}

	// Unless kinematic, the physics step moves it by its velocity, which the forces it was given change, gravity pulls and drag
	// slows, until it touches a solid collider.
	public sealed class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float drag { get; set; }
		public Vector3 velocity { get; set; }
		internal Vector3 force;

		public void AddForce(Vector3 force)
		{
			this.force = this.force + force;
		}

		public void AddRelativeForce(Vector3 force)
		{
			AddForce(transform.TransformDirection(force));
		}
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Collider collider
		{
			get { return hitCollider; }
		}

		public Transform transform
		{
			get { return hitCollider is null ? null : hitCollider.transform; }
		}

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			return Cast(origin, direction, out RaycastHit hit, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, out hitInfo, distance, layerMask);
		}

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject g in EngineLoop.sceneObjects.ToArray())
			{
				if ((layerMask & (1 << g.layer)) == 0 || g.gone || !g.activeInHierarchy)
				{
					continue;
				}
				foreach (Collider c in g.components.OfType<Collider>())
				{
					if (c.InUse)
					{
						yield return c;
					}
				}
			}
		}

		// The nearest collider the ray enters within the distance; one that holds the origin is not hit.
		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0f)
			{
				return false;
			}
			float best = distance;
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
			{
				Shape s = c.GetShape();
				if (Enter(s, origin, d, out float t, out Vector3 normal) && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit { hitCollider = c, point = origin + d * t, normal = normal };
				}
			}
			return found;
		}

		static bool Enter(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			if (s.sphere)
			{
				Vector3 m = o - s.center;
				float b = Vector3.Dot(m, d);
				float c = Vector3.Dot(m, m) - s.radius * s.radius;
				if (c <= 0f || b > 0f)
				{
					return false;
				}
				float disc = b * b - c;
				if (disc < 0f)
				{
					return false;
				}
				t = -b - (float)Math.Sqrt(disc);
				normal = (o + d * t - s.center).normalized;
				return true;
			}
			Vector3 lo = s.box.min, hi = s.box.max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float oi = Get(o, i), di = Get(d, i), min = Get(lo, i), max = Get(hi, i);
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < min || oi > max)
					{
						return false;
					}
					continue;
				}
				float t1 = (min - oi) / di, t2 = (max - oi) / di;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > near)
				{
					near = t1;
					axis = i;
				}
				far = Math.Min(far, t2);
				if (near > far)
				{
					return false;
				}
			}
			if (axis < 0 || near < 0f)
			{
				return false;
			}
			t = near;
			float sign = Get(d, axis) > 0f ? -1f : 1f;
			normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			return true;
		}

		static float Get(Vector3 v, int i)
		{
			return i == 0 ? v.x : i == 1 ? v.y : v.z;
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.sphere && b.sphere)
			{
				return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
			}
			if (a.sphere || b.sphere)
			{
				Shape s = a.sphere ? a : b;
				Bounds box = a.sphere ? b.box : a.box;
				Vector3 lo = box.min, hi = box.max;
				Vector3 nearest = new Vector3(Mathf.Clamp(s.center.x, lo.x, hi.x), Mathf.Clamp(s.center.y, lo.y, hi.y), Mathf.Clamp(s.center.z, lo.z, hi.z));
				return (nearest - s.center).sqrMagnitude <= s.radius * s.radius;
			}
			return a.box.Intersects(b.box);
		}

		// The physics step after FixedUpdate, no solver: as Unity's default force mode on a body of mass 1, the forces given
		// since the last step add force * dt to the velocity once; drag takes velocity * drag * dt off it.
		internal static void Fall(float dt)
		{
			Rigidbody[] falling = EngineLoop.sceneObjects.Where(g => !g.gone && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.isKinematic).ToArray();
			if (falling.Length == 0)
			{
				return;
			}
			List<Collider> solid = Colliders(~0).Where(c => !c.isTrigger).ToList();
			foreach (Rigidbody body in falling)
			{
				Vector3 force = body.force;
				body.force = Vector3.zero;
				if (Rests(body.host, solid))
				{
					body.velocity = Vector3.zero;
					continue;
				}
				body.velocity = (body.velocity + (force + (body.useGravity ? gravity : Vector3.zero)) * dt) * Math.Max(0f, 1f - body.drag * dt);
				body.transform.position = body.transform.position + body.velocity * dt;
			}
		}

		// One of the object's solid colliders touches a solid collider of an object outside its own line of parents and children.
		static bool Rests(GameObject g, List<Collider> solid)
		{
			foreach (Collider own in solid)
			{
				if (!ReferenceEquals(own.host, g))
				{
					continue;
				}
				Shape shape = own.GetShape();
				if (solid.Any(other => !ReferenceEquals(other.host, g) && !Related(own.transform, other.transform) && Overlap(shape, other.GetShape())))
				{
					return true;
				}
			}
			return false;
		}

		// After LateUpdate: pairs that start to overlap get OnTriggerEnter (one is a trigger) or OnCollisionEnter, both sides.
		internal static void CheckContacts()
		{
			List<Collider> all = Colliders(~0).ToList();
			List<Shape> shapes = all.Select(c => c.GetShape()).ToList();
			HashSet<(int, int)> now = new HashSet<(int, int)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (ReferenceEquals(a.host, b.host) || Related(a.transform, b.transform) || !Overlap(shapes[i], shapes[j]))
					{
						continue;
					}
					(int, int) key = a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
					now.Add(key);
					if (!contacts.Contains(key))
					{
						entered.Add((a, b));
					}
				}
			}
			contacts = now;
			foreach ((Collider a, Collider b) in entered)
			{
				if (a.isTrigger || b.isTrigger)
				{
					Tell(a.host, "OnTriggerEnter", b);
					Tell(b.host, "OnTriggerEnter", a);
				}
				else
				{
					Tell(a.host, "OnCollisionEnter", new Collision { other = b });
					Tell(b.host, "OnCollisionEnter", new Collision { other = a });
				}
			}
		}

		static bool Related(Transform a, Transform b)
		{
			for (Transform t = a.parentT; t is not null; t = t.parentT)
			{
				if (ReferenceEquals(t, b))
				{
					return true;
				}
			}
			for (Transform t = b.parentT; t is not null; t = t.parentT)
			{
				if (ReferenceEquals(t, a))
				{
					return true;
				}
			}
			return false;
		}

		static void Tell(GameObject g, string message, object argument)
		{
			if (g.gone || !g.activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.awakeDone && !mb.gone)
				{
					Messages.Send(mb, message, argument);
				}
			}
		}
	}
}
