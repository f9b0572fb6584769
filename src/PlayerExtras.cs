using UnityEngine;

/// <summary>
/// Extra player state for top secret missions: InLevelManager tells it of each enemy killed there.
/// </summary>
public class PlayerExtras : MonoBehaviour
{
	private int enemiesKilled;

	public void EnemyKilled()
	{
		enemiesKilled++;
	}
}
