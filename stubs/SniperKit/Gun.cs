// Stand-in for the sniper kit's Gun: a weapon the player holds. It fires at its own rate; bolt-action rifles and
// shotguns reload after every shot, and while they do the player's zoom is dropped (myFPSInputController).
using UnityEngine;

public class Gun : MonoBehaviour
{
	internal WeaponsDatabase.WeaponType type = WeaponsDatabase.WeaponType.Sniper;
	internal int damage = 100;
	internal float zoom = 3f;
	internal float shotInterval = 1f;
	float lastShot = float.NegativeInfinity;

	internal bool Ready
	{
		get { return Time.time - lastShot >= shotInterval; }
	}

	internal void Fired()
	{
		lastShot = Time.time;
	}

	public bool isReloading()
	{
		bool manual = type == WeaponsDatabase.WeaponType.Sniper || type == WeaponsDatabase.WeaponType.ShotGun;
		return manual && !Ready;
	}
}
