// Stand-in for Unity's Rigidbody: holds the body's state; nothing simulates it.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; } = Vector3.zero;
		public bool isKinematic { get; set; }
	}
}
