// Stand-in for the Unity 4 engine (UnityEngine.dll): colliders, rigidbodies, rays and trigger events.
// Its members are written from the game's calls; boxes are axis-aligned around their turned corners.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public virtual Bounds bounds { get { return Box(Vector3.zero, Vector3.one); } }
		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }

		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Bounds b = new Bounds(t.TransformPoint(center - size / 2f), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size / 2f, new Vector3((i & 1) != 0 ? 1f : -1f, (i & 2) != 0 ? 1f : -1f, (i & 4) != 0 ? 1f : -1f))));
			return b;
		}
		/// <summary>
		/// A ray that starts inside the box gets a hit at distance 0 here, while Unity's
		/// Collider.Raycast does not report a collider that the ray starts inside.
		/// </summary>
		internal virtual bool Hit(Ray ray, out float distance) { return bounds.IntersectRay(ray, out distance); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float d;
			hitInfo = new RaycastHit();
			if (!Live || !Hit(ray, out d) || d > distance) return false;
			hitInfo.point = ray.GetPoint(d);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return Box(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal Vector3 C { get { return transform.TransformPoint(center); } }
		internal float R { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
		public override Bounds bounds { get { return new Bounds(C, Vector3.one * 2f * R); } }
		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 m = ray.origin - C;
			float b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - R * R, disc = b * b - c;
			distance = 0f;
			if (c > 0f && b > 0f || disc < 0f) return false;
			// An origin inside the sphere also hits at distance 0 here, where Unity reports no
			// hit.
			distance = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
			return true;
		}
	}

	// Velocity with gravity unless kinematic or useGravity is off; angularVelocity turns it (radians a second).
	public class Rigidbody : Component
	{
		Vector3 m_velocity;
		public Vector3 angularVelocity;
		public bool isKinematic, useGravity = true, freezeRotation;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }

		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) m_velocity += Physics.gravity * dt;
			transform.position += m_velocity * dt;
			if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal static HashSet<long> touching = new HashSet<long>();

		static List<Collider> All()
		{
			List<Collider> l = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.comps) if (c is Collider col && !col.destroyed && col.enabled) l.Add(col);
			return l;
		}

		// A sphere's bounds hold its centre and radius.
		static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb)
		{
			if (a is SphereCollider && b is SphereCollider) return (ba.center - bb.center).magnitude <= ba.extents.x + bb.extents.x;
			if (b is SphereCollider) return Overlap(b, bb, a, ba);
			if (!(a is SphereCollider)) return ba.Intersects(bb);
			Vector3 p = Vector3.Max(bb.min, Vector3.Min(bb.max, ba.center));
			return (p - ba.center).magnitude <= ba.extents.x;
		}

		// OnTriggerEnter on both sides for pairs (one a trigger or with a Rigidbody) that start to overlap.
		internal static void Triggers()
		{
			List<Collider> l = All();
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			Rigidbody[] rb = l.ConvertAll(c => c.attachedRigidbody).ToArray();
			Bounds[] bs = l.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < l.Count; i++)
				for (int j = i + 1; j < l.Count; j++)
				{
					Collider a = l[i], b = l[j];
					if (a.gameObject == b.gameObject || rb[i] != null && rb[i] == rb[j]) continue;
					// Unity sends trigger messages only when one collider is a trigger and one
					// side has a Rigidbody. This test also passes a trigger with no Rigidbody, and
					// two non-trigger Rigidbody colliders, which Unity treats as a collision
					// instead.
					if (!(a.isTrigger || b.isTrigger || rb[i] != null || rb[j] != null) || !Overlap(a, bs[i], b, bs[j])) continue;
					long key = (long)Math.Min(a.id, b.id) << 32 | (uint)Math.Max(a.id, b.id);
					now.Add(key);
					if (!touching.Contains(key)) entered.Add(new[] { a, b });
				}
			touching = now;
			foreach (Collider[] p in entered)
			{
				Tell(p[0], p[1]);
				Tell(p[1], p[0]);
			}
		}
		static void Tell(Collider c, Collider other)
		{
			if (!c || !other) return;
			Rigidbody r = c.attachedRigidbody;
			foreach (GameObject g in r != null && r.gameObject != c.gameObject ? new[] { c.gameObject, r.gameObject } : new[] { c.gameObject })
				foreach (Component m in g.comps.ToArray())
					if (m is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, "OnTriggerEnter", other);
		}
	}
}
