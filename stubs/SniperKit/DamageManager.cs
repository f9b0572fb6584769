// Stand-in for the sniper kit's DamageManager: the life of something that can be shot (a human, a helicopter, the
// opponent in multiplayer). It starts with the level's enemy life, in a farm level with the life chosen on the map
// (SpecialLevelSelection.enemiesHP); a shot takes the weapon's damage, twice as much on the head. A wounded enemy is
// reported (the player's "still alive" warning, the opponent's hit); at zero life it dies:
// the level is told (EnemyKilled or CitizenKilled, the headshot and the hit animation), a helicopter crashes, the
// opponent is told it lost, and the body is removed.
using UnityEngine;

public class DamageManager : MonoBehaviour
{
	public int hp;
	public int Score;

	PlayerObserved multiplayerScript;

	void Awake()
	{
		SpecialLevelManager special = (SpecialLevelManager)FindObjectOfType(typeof(SpecialLevelManager));
		hp = special && special.isSpecialLevel ? SpecialLevelSelection.enemiesHP : LevelInfo.ActiveLevelEnemiesLife;
	}

	public void SetMultiplayerScript(PlayerObserved script)
	{
		multiplayerScript = script;
	}

	internal void ApplyDamage(int damage, AS_BulletHiter hitBox)
	{
		if (hp <= 0)
			return;
		bool headshot = hitBox.IsHead;
		hp -= headshot ? damage * 2 : damage;
		InLevelManager level = (InLevelManager)FindObjectOfType(typeof(InLevelManager));
		if (hp > 0)
		{
			if (multiplayerScript)
				multiplayerScript.ShootInTarget();
			if (level && hitBox.IsEnemy)
				level.Controller.TargetHitButNoDead();
			return;
		}

		GameObject body = hitBox.Root;
		if (multiplayerScript)
			multiplayerScript.KillTheTarget();
		if (level)
		{
			if (!hitBox.IsEnemy)
			{
				level.CitizenKilled();
			}
			else
			{
				if (body.GetComponent<Helicopter>())
					body.GetComponent<Helicopter>().Crash();
				else
					level.EnemyKilled(body);
				if (headshot)
					level.PlayerDidHeadshot();
				level.ShowHitAnimation(headshot);
			}
		}
		// The mesh baker draws the humans together: a dead one leaves it.
		myMeshBakerManager baker = (myMeshBakerManager)FindObjectOfType(typeof(myMeshBakerManager));
		if (baker && body.GetComponent<HumanMecanim>())
			baker.AddOrDeleteHuman(body, false);
		Destroy(body);
	}
}
