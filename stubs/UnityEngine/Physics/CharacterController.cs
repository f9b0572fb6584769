// Stand-in for Unity's CharacterController: an upright capsule that Move slides through the scene. Move stops
// at solid (non-trigger) colliders' bounds, one axis at a time (no steps or slopes), sets isGrounded when it
// lands on something, and sends OnTriggerEnter to both objects when it enters a trigger's bounds. Colliders
// of the controller's own hierarchy (a human's hit boxes) are left out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		const float Skin = 1e-3f;

		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool isGrounded { get; private set; }

		public override Bounds bounds => CapsuleBounds(center, radius, height, 1);

		internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			return CapsuleRay(center, radius, height, 1, origin, dir, out distance, out normal);
		}

		public CollisionFlags Move(Vector3 motion)
		{
			// As in Unity, a disabled controller does not move.
			if (!enabled)
				return CollisionFlags.None;
			var solids = new List<Bounds>();
			var triggers = new List<Collider>();
			foreach (Collider c in FindObjectsOfType<Collider>())
			{
				if (!c.enabled || IsOwn(c.transform))
					continue;
				if (c.isTrigger)
					triggers.Add(c);
				else
					solids.Add(c.bounds);
			}

			Bounds before = bounds;
			float[] lo = { before.min.x, before.min.y, before.min.z };
			float[] hi = { before.max.x, before.max.y, before.max.z };
			float[] move = { motion.x, motion.y, motion.z };
			CollisionFlags flags = CollisionFlags.None;
			foreach (int axis in new[] { 0, 2, 1 })
			{
				bool blocked = false;
				foreach (Bounds s in solids)
				{
					float[] slo = { s.min.x, s.min.y, s.min.z };
					float[] shi = { s.max.x, s.max.y, s.max.z };
					if (!Across(lo, hi, slo, shi, axis))
						continue;
					float d = move[axis];
					if (d < 0f && lo[axis] >= shi[axis] - Skin && lo[axis] + d < shi[axis])
					{
						move[axis] = Math.Min(0f, shi[axis] - lo[axis]);
						blocked = true;
					}
					else if (d > 0f && hi[axis] <= slo[axis] + Skin && hi[axis] + d > slo[axis])
					{
						move[axis] = Math.Max(0f, slo[axis] - hi[axis]);
						blocked = true;
					}
				}
				lo[axis] += move[axis];
				hi[axis] += move[axis];
				if (blocked)
					flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
			}
			transform.position += new Vector3(move[0], move[1], move[2]);
			isGrounded = (flags & CollisionFlags.Below) != 0;

			Bounds after = bounds;
			foreach (Collider t in triggers)
			{
				Bounds tb = t.bounds;
				if (Overlap(after, tb) && !Overlap(before, tb))
				{
					t.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
					gameObject.SendMessage("OnTriggerEnter", t, SendMessageOptions.DontRequireReceiver);
				}
			}
			return flags;
		}

		bool IsOwn(Transform t)
		{
			for (; t != null; t = t.parent)
				if (t == transform)
					return true;
			return false;
		}

		// Whether the boxes overlap (by more than the skin) on the two axes other than the one moved along.
		static bool Across(float[] lo, float[] hi, float[] slo, float[] shi, int axis)
		{
			for (int i = 0; i < 3; i++)
				if (i != axis && (lo[i] >= shi[i] - Skin || hi[i] <= slo[i] + Skin))
					return false;
			return true;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y
				&& a.min.z <= b.max.z && a.max.z >= b.min.z;
		}
	}

	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}
}
