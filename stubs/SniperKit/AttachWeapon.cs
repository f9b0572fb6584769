// Stand-in for the sniper kit's AttachWeapon: whether a human carries a weapon. One without (useWeapon off) never
// shoots at the player (EnemyAttackMecanim.Attack).
using UnityEngine;

public class AttachWeapon : MonoBehaviour
{
	public bool useWeapon = true;
}
