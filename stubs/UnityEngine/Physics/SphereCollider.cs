// Stand-in for Unity's SphereCollider: a sphere of the given local center and radius, the radius scaled by
// the largest axis of the object's scale as in Unity.
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Math.Max(Math.Abs(s.x), MaxAbs(s.y, s.z));
		}

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius();
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}

		internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(center);
			bool hit = RaySphere(origin, direction, c, WorldRadius(), out distance);
			normal = hit ? (origin + direction * distance - c).normalized : Vector3.zero;
			return hit;
		}
	}
}
