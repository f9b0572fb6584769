// Stand-in for Unity's Collision, the argument of OnCollisionEnter/Exit. No callers read its members, and
// with no rigid-body simulation nothing raises those messages.
namespace UnityEngine
{
	public class Collision
	{
	}
}
