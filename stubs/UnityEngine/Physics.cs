// Stand-in for the engine, which is not to be had: colliders, picking along the view axis, trigger messages
// and a plain rigidbody integration (gravity and constant forces, no contacts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>
		/// The collider's box in its own space.
		/// </summary>
		internal abstract Bounds localBounds { get; }

		public Bounds bounds
		{
			get { return Geometry.WorldBounds(transform, localBounds); }
		}

		/// <summary>
		/// Casts the ray against this collider's world box; the texture coordinate is where the hit lies
		/// across the collider's face.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			// The ray is tested against the collider's world axis-aligned box, so a sphere, a
			// turned box or a mesh is hit as that box; Unity tests the collider's true shape.
			if (Degenerate() || !bounds.IntersectRay(ray, out d) || d > distance)
				return false;
			Vector3 point = ray.GetPoint(d);
			Vector3 local = transform.InverseTransformPoint(point);
			Bounds lb = localBounds;
			Vector3 lo = lb.min, size = lb.size;
			// The texture coordinate here is the hit's fraction across the local box in x and y,
			// e.g. a hit at local x = -0.5 on a box from -1 to 1 gives (-0.5 - -1) / 2 = 0.25;
			// Unity reads it only for a mesh collider, from the UVs of the triangle hit.
			Vector2 t = new Vector2(size.x > 0 ? (local.x - lo.x) / size.x : 0, size.y > 0 ? (local.y - lo.y) / size.y : 0);
			hit.point = point;
			hit.distance = d;
			hit.collider = this;
			hit.textureCoord = TextureCoord(new Vector2(Mathf.Clamp01(t.x), Mathf.Clamp01(t.y)));
			return true;
		}

		/// <summary>
		/// A collider shrunk to a line or a point has no face to hit.
		/// </summary>
		bool Degenerate()
		{
			Vector3 size = localBounds.size;
			int flat = (size.x <= 0 ? 1 : 0) + (size.y <= 0 ? 1 : 0) + (size.z <= 0 ? 1 : 0);
			return flat >= 2;
		}

		internal virtual Vector2 TextureCoord(Vector2 across)
		{
			return across;
		}

		internal Vector3[] Corners()
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Bounds lb = localBounds;
			Vector3 lo = lb.min, hi = lb.max;
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z));
			return corners;
		}

		internal virtual bool Overlaps(Collider other)
		{
			return Physics.BoxesOverlap(this, other);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds localBounds
		{
			get { return new Bounds(center, size); }
		}

		/// <summary>
		/// A box added to a drawn object fits what it draws.
		/// </summary>
		internal override void OnAdded()
		{
			Renderer r = GetComponent<Renderer>();
			TextMesh text = GetComponent<TextMesh>();
			MeshFilter filter = GetComponent<MeshFilter>();
			Bounds local;
			if (text != null && r != null)
				local = text.LocalBounds();
			else if (filter != null && filter.sharedMesh != null)
				local = filter.sharedMesh.bounds;
			else
				return;
			center = local.center;
			size = local.size;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Bounds localBounds
		{
			get { return new Bounds(center, Vector3.one * radius * 2); }
		}

		internal override bool Overlaps(Collider other)
		{
			Vector3 c = transform.TransformPoint(center);
			SphereCollider sphere = other as SphereCollider;
			if (sphere != null)
				return Vector3.Distance(c, sphere.transform.TransformPoint(sphere.center)) <= worldRadius + sphere.worldRadius;
			Vector3 local = other.transform.InverseTransformPoint(c);
			Bounds lb = other.localBounds;
			Vector3 nearest = Vector3.Max(lb.min, Vector3.Min(lb.max, local));
			return Vector3.Distance(other.transform.TransformPoint(nearest), c) <= worldRadius;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override void OnAdded()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null)
				sharedMesh = filter.sharedMesh;
		}

		internal override Bounds localBounds
		{
			get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); }
		}

		internal override Vector2 TextureCoord(Vector2 across)
		{
			Vector2[] uv = sharedMesh != null ? sharedMesh.uv : null;
			if (uv == null || uv.Length == 0)
				return across;
			Vector2 lo = uv[0], hi = uv[0];
			foreach (Vector2 p in uv)
			{
				lo = new Vector2(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y));
				hi = new Vector2(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y));
			}
			return new Vector2(lo.x + (hi.x - lo.x) * across.x, lo.y + (hi.y - lo.y) * across.y);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		internal void Step(float dt)
		{
			if (!gameObject.active)
				return;
			Vector3 force = useGravity ? Physics.gravity : Vector3.zero;
			Vector3 torque = Vector3.zero;
			ConstantForce constant = GetComponent<ConstantForce>();
			if (constant != null && constant.enabled)
			{
				// The constant force is added to gravity as an acceleration with no mass to divide
				// by, so it acts as it would in Unity on a body of mass 1.
				force += constant.force;
				torque += constant.torque;
			}
			Vector3 v = (velocity + force * dt) * (1f / (1f + drag * dt));
			Vector3 w = (angularVelocity + torque * dt) * (1f / (1f + angularDrag * dt));
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
			velocity = v;
			angularVelocity = w;
			transform.position += v * dt;
			float turn = w.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0)
				transform.rotation = Quaternion.AngleAxis(turn, w) * transform.rotation;
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force { get; set; }
		public Vector3 torque { get; set; }
	}

	public static class Physics
	{
		static readonly HashSet<long> s_touching = new HashSet<long>();
		static readonly Dictionary<long, Collider[]> s_pairs = new Dictionary<long, Collider[]>();

		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		internal static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in Runtime.sceneObjects.ToArray())
			{
				if (!go.active || !go)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && col.alive)
						yield return col;
				}
			}
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray, float.PositiveInfinity);
		}

		/// <summary>
		/// Every collider the ray passes through, nearest first.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance))
					hits.Add(hit);
			}
			// Hits come back nearest first here; Unity's RaycastAll gives them in no set order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		/// <summary>
		/// Moves the bodies one fixed step and sends OnTriggerEnter/OnTriggerExit to both sides when a
		/// trigger starts or stops overlapping another collider.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in Runtime.sceneObjects.ToArray())
			{
				Rigidbody body = go ? go.GetComponent<Rigidbody>() : null;
				if (body != null)
					body.Step(dt);
			}

			List<Collider> all = new List<Collider>(Colliders());
			HashSet<long> now = new HashSet<long>();
			// Pairs are found without checking for a Rigidbody on either side, and only enter and
			// exit are sent, never OnTriggerStay, unlike Unity.
			foreach (Collider trigger in all)
			{
				if (!trigger.isTrigger)
					continue;
				foreach (Collider other in all)
				{
					if (ReferenceEquals(other, trigger) || ReferenceEquals(other.gameObject, trigger.gameObject))
						continue;
					if (other.isTrigger && other.GetInstanceID() < trigger.GetInstanceID())
						continue;
					if (trigger.Overlaps(other))
					{
						long key = Key(trigger, other);
						now.Add(key);
						s_pairs[key] = new Collider[] { trigger, other };
					}
				}
			}
			foreach (long key in now)
				if (!s_touching.Contains(key))
					Notify(key, "OnTriggerEnter");
			foreach (long key in new List<long>(s_touching))
				if (!now.Contains(key))
				{
					Notify(key, "OnTriggerExit");
					s_pairs.Remove(key);
				}
			s_touching.Clear();
			s_touching.UnionWith(now);
		}

		static long Key(Collider a, Collider b)
		{
			int x = Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
			return ((long)x << 32) | (uint)y;
		}

		static void Notify(long key, string message)
		{
			Collider[] pair;
			if (!s_pairs.TryGetValue(key, out pair))
				return;
			for (int i = 0; i < 2; i++)
			{
				Collider self = pair[i], other = pair[1 - i];
				if (!self || !other)
					continue;
				foreach (Component c in self.gameObject.components.ToArray())
					if (c.alive)
						Runtime.Send(c, message, other);
			}
		}

		/// <summary>
		/// A destroyed collider stops touching without an exit message.
		/// </summary>
		internal static void Forget(Collider c)
		{
			if (c == null)
				return;
			foreach (long key in new List<long>(s_touching))
			{
				Collider[] pair;
				if (s_pairs.TryGetValue(key, out pair) && (ReferenceEquals(pair[0], c) || ReferenceEquals(pair[1], c)))
				{
					s_touching.Remove(key);
					s_pairs.Remove(key);
				}
			}
		}

		internal static void Reset()
		{
			s_touching.Clear();
			s_pairs.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}

		/// <summary>
		/// Oriented boxes overlap unless one of the fifteen separating axes parts them.
		/// </summary>
		internal static bool BoxesOverlap(Collider a, Collider b)
		{
			if (b is SphereCollider)
				return b.Overlaps(a);
			Vector3[] ca = a.Corners(), cb = b.Corners();
			Vector3[] ea = Edges(ca), eb = Edges(cb);
			List<Vector3> axes = new List<Vector3>();
			axes.AddRange(ea);
			axes.AddRange(eb);
			foreach (Vector3 u in ea)
				foreach (Vector3 v in eb)
					axes.Add(Vector3.Cross(u, v));
			foreach (Vector3 axis in axes)
			{
				if (axis.sqrMagnitude < 1e-10f)
					continue;
				float minA, maxA, minB, maxB;
				Project(ca, axis, out minA, out maxA);
				Project(cb, axis, out minB, out maxB);
				if (maxA < minB || maxB < minA)
					return false;
			}
			return true;
		}

		static Vector3[] Edges(Vector3[] corners)
		{
			return new Vector3[] { corners[1] - corners[0], corners[2] - corners[0], corners[4] - corners[0] };
		}

		static void Project(Vector3[] corners, Vector3 axis, out float min, out float max)
		{
			min = float.PositiveInfinity;
			max = float.NegativeInfinity;
			foreach (Vector3 p in corners)
			{
				float d = Vector3.Dot(p, axis);
				min = Math.Min(min, d);
				max = Math.Max(max, d);
			}
		}
	}
}
