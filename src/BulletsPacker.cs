/*
 * Hands out a random bullet prefab from BulletsList.
 */
using UnityEngine;

public class BulletsPacker : MonoBehaviour {

	public GameObject[] BulletsList;

	public GameObject GetRandomBullet()
	{
		// The integer Range excludes its upper bound, so indices run from 0 to Length minus 1.
		return BulletsList[Random.Range(0, BulletsList.Length)];
	}
}
