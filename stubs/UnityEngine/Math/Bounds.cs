// Stand-in for Unity's Bounds: an axis-aligned box (center and size) with the point, box and ray tests.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 min => m_Center - m_Extents;
		public Vector3 max => m_Center + m_Extents;

		void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		// Faces count as inside.
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		// Slab method. distance is how far along the ray it enters the box; it is negative when the
		// ray starts inside (the ray still counts as hitting). False when the box is wholly behind.
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			float tNear = float.NegativeInfinity;
			float tFar = float.PositiveInfinity;
			Vector3 lo = min;
			Vector3 hi = max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
				float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
				float slabLo = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
				float slabHi = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
				if (Math.Abs(d) < 1E-12f)
				{
					// Parallel to this slab: it misses unless it runs between the two planes.
					if (o < slabLo || o > slabHi)
						return false;
					continue;
				}
				float t1 = (slabLo - o) / d;
				float t2 = (slabHi - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				tNear = Math.Max(tNear, t1);
				tFar = Math.Min(tFar, t2);
				if (tNear > tFar || tFar < 0f)
					return false;
			}
			distance = tNear;
			return true;
		}

		public override string ToString() => string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents);
	}
}
