/*
 * Replaces the guns under the parent of the child camera with the gun whose WeaponId matches the
 * active weapon, and passes bullet requests to bulletsPacker.
 */
using UnityEngine;

public class InGameWeaponInvocation : MonoBehaviour {
	
	public BulletsPacker bulletsPacker;
	public GunInGame[] guns;
	public void InvokeSelectedWeapon () {
		Transform WeaponHolder = GetComponentInChildren<Camera>().transform.parent;
		// The true argument includes inactive guns, so hidden guns are removed too.
		Gun[] existingGuns = WeaponHolder.GetComponentsInChildren<Gun>(true);
		foreach(Gun g in existingGuns){
			Destroy(g.gameObject);
		}
		
		foreach(GunInGame g in guns){	
			if(g.WeaponId == Data.GetActiveWeaponId()){
				
				// Only the first match is created, keeping its local transform under the holder;
				// if nothing matches, the holder stays empty.
				Instantiate(g.gameObject, WeaponHolder, false);
				
				break;
			}
		}
	}
	
	public GameObject GetRandomBullet(){
		return bulletsPacker.GetRandomBullet();
	}
} 
