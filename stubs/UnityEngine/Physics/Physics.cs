// Stand-in for Unity's Physics queries: a ray is tested against every enabled collider on an active object
// (triggers included, as with Unity's default queriesHitTriggers; the "Ignore Raycast" layer left out, as
// Unity's default layer mask does), and the nearest hit wins. A ray starting inside a collider misses it.
namespace UnityEngine
{
	public static class Physics
	{
		const int IgnoreRaycastLayer = 2;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default(RaycastHit);
			direction = direction.normalized;
			if (direction.sqrMagnitude == 0f)
				return false;
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || c.gameObject.layer == IgnoreRaycastLayer)
					continue;
				if (c.Intersect(origin, direction, out float distance, out Vector3 normal) && distance <= maxDistance
					&& (!found || distance < hitInfo.distance))
				{
					hitInfo = new RaycastHit { collider = c, point = origin + direction * distance, normal = normal, distance = distance };
					found = true;
				}
			}
			return found;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}
}
