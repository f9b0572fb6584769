// Stand-in for Unity's CapsuleCollider: a capsule of the given local center, radius and height along the
// local axis named by direction (0 = X, 1 = Y, 2 = Z).
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;

		public override Bounds bounds => CapsuleBounds(center, radius, height, direction);

		internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			return CapsuleRay(center, radius, height, direction, origin, dir, out distance, out normal);
		}
	}
}
