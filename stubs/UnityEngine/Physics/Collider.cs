// Stand-in for Unity's Collider: the base of the shapes that raycasts and the CharacterController test
// against. There is no physics engine: each shape gives its world bounds and where a ray enters it.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// World axis-aligned bounding box of the shape.
		public abstract Bounds bounds { get; }

		// Where a ray (unit direction) enters the shape; false when it misses or starts inside it.
		internal abstract bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);

		internal static Bounds MinMax(Vector3 min, Vector3 max)
		{
			return new Bounds((min + max) / 2f, max - min);
		}

		internal static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		}

		internal static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		}

		internal static float MaxAbs(float a, float b)
		{
			return Math.Max(Math.Abs(a), Math.Abs(b));
		}

		// Ray against a sphere: the entry distance, false when it misses, lies behind or starts inside.
		internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
		{
			Vector3 oc = origin - center;
			float b = Vector3.Dot(oc, direction);
			float h = b * b - (Vector3.Dot(oc, oc) - radius * radius);
			distance = h < 0f ? -1f : -b - (float)Math.Sqrt(h);
			return distance >= 0f;
		}

		// The world segment and radius of a capsule given in local space (direction 0, 1, 2 = X, Y, Z axis),
		// scaled as Unity does: the radius by the larger of the two other axes' scales.
		void CapsuleSegment(Vector3 center, float radius, float height, int direction, out Vector3 p1, out Vector3 p2, out float r)
		{
			Vector3 s = transform.lossyScale;
			Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			float along = Math.Abs(direction == 0 ? s.x : direction == 1 ? s.y : s.z);
			r = radius * (direction == 0 ? MaxAbs(s.y, s.z) : direction == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y));
			Vector3 half = transform.TransformDirection(axis) * Math.Max(height * along / 2f - r, 0f);
			Vector3 c = transform.TransformPoint(center);
			p1 = c - half;
			p2 = c + half;
		}

		internal Bounds CapsuleBounds(Vector3 center, float radius, float height, int direction)
		{
			CapsuleSegment(center, radius, height, direction, out Vector3 p1, out Vector3 p2, out float r);
			Vector3 e = new Vector3(r, r, r);
			return MinMax(Min(p1, p2) - e, Max(p1, p2) + e);
		}

		// A capsule is the union of its two end spheres and the cylinder between them, so the ray enters it
		// where it first enters one of those.
		internal bool CapsuleRay(Vector3 center, float radius, float height, int direction, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			CapsuleSegment(center, radius, height, direction, out Vector3 p1, out Vector3 p2, out float r);
			distance = 0f;
			normal = Vector3.zero;
			if ((origin - Closest(origin, p1, p2)).sqrMagnitude < r * r)
				return false;
			float best = float.PositiveInfinity;
			if (RaySphere(origin, dir, p1, r, out float t))
				best = t;
			if (RaySphere(origin, dir, p2, r, out t) && t < best)
				best = t;
			float len = (p2 - p1).magnitude;
			if (len > 0f)
			{
				Vector3 u = (p2 - p1) / len, oc = origin - p1;
				float du = Vector3.Dot(dir, u), ou = Vector3.Dot(oc, u);
				float a = 1f - du * du;
				float b = Vector3.Dot(dir, oc) - du * ou;
				float h = b * b - a * (Vector3.Dot(oc, oc) - ou * ou - r * r);
				if (a > 1e-8f && h >= 0f)
				{
					t = (-b - (float)Math.Sqrt(h)) / a;
					float y = ou + t * du;
					if (t >= 0f && y >= 0f && y <= len && t < best)
						best = t;
				}
			}
			if (float.IsPositiveInfinity(best))
				return false;
			distance = best;
			Vector3 p = origin + dir * best;
			normal = (p - Closest(p, p1, p2)).normalized;
			return true;
		}

		static Vector3 Closest(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float sq = ab.sqrMagnitude;
			float t = sq > 0f ? Math.Clamp(Vector3.Dot(p - a, ab) / sq, 0f, 1f) : 0f;
			return a + ab * t;
		}
	}
}
