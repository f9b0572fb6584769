// Stand-in for Unity's BoxCollider: a box of the given center and size in the object's local space.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>
		/// Computed even when the collider or its object is disabled, unlike Unity, which gives an
		/// empty box then.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 e = size / 2f;
				Vector3 min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					min = i == 0 ? corner : Min(min, corner);
					max = i == 0 ? corner : Max(max, corner);
				}
				return MinMax(min, max);
			}
		}

		// The ray is taken into local space (rotation and scale included) and cut against the box's slabs.
		internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 o = transform.InverseTransformPoint(origin);
			Vector3 d = transform.InverseTransformPoint(origin + direction) - o;
			Vector3 min = center - size / 2f, max = center + size / 2f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			distance = 0f;
			if (!Slab(o.x, d.x, min.x, max.x, Vector3.right, ref near, ref far, ref normal)
				|| !Slab(o.y, d.y, min.y, max.y, Vector3.up, ref near, ref far, ref normal)
				|| !Slab(o.z, d.z, min.z, max.z, Vector3.forward, ref near, ref far, ref normal)
				|| near < 0f)
				return false;
			distance = near;
			normal = transform.TransformDirection(normal);
			return true;
		}

		static bool Slab(float o, float d, float min, float max, Vector3 axis, ref float near, ref float far, ref Vector3 normal)
		{
			if (Math.Abs(d) < 1e-12f)
				return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			Vector3 face = -axis;
			if (t1 > t2)
			{
				(t1, t2) = (t2, t1);
				face = axis;
			}
			if (t1 > near)
			{
				near = t1;
				normal = face;
			}
			far = Math.Min(far, t2);
			return near <= far;
		}
	}
}
