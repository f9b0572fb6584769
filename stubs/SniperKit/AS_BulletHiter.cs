// Stand-in for the sniper kit's AS_BulletHiter: a hit box (with its collider) of something that can be shot. A bullet
// that hits it hands its damage to the owner's DamageManager; a hit box named like a head ("Head", "Bip01 Head") takes
// headshots. Without SetRootObject/SetDamageManager it belongs to the DamageManager above it.
using UnityEngine;

public class AS_BulletHiter : MonoBehaviour
{
	GameObject root;
	DamageManager damageManager;
	bool isEnemy = true;

	public void SetRootObject(GameObject root)
	{
		this.root = root;
	}

	public void SetDamageManager(DamageManager damageManager)
	{
		this.damageManager = damageManager;
	}

	public void SetIsEnemy(bool isEnemy)
	{
		this.isEnemy = isEnemy;
	}

	internal bool IsEnemy
	{
		get { return isEnemy; }
	}

	internal bool IsHead
	{
		get { return name.ToLowerInvariant().Contains("head"); }
	}

	internal DamageManager Manager
	{
		get { return damageManager ? damageManager : GetComponentInParent<DamageManager>(); }
	}

	internal GameObject Root
	{
		get { return root ? root : Manager ? Manager.gameObject : gameObject; }
	}

	internal void OnBulletHit(int damage)
	{
		Tutorial tutorial = (Tutorial)FindObjectOfType(typeof(Tutorial));
		if (tutorial)
			tutorial.TargetHit();
		TutorialNEW tutorialNew = (TutorialNEW)FindObjectOfType(typeof(TutorialNEW));
		if (tutorialNew)
			tutorialNew.TargetHit();
		if (Manager)
			Manager.ApplyDamage(damage, this);
	}
}
