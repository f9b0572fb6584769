/*
 * Moves itemUp upward by one unit per second, every frame.
 */
using UnityEngine;

public class Pruebas : MonoBehaviour {
	public Transform itemUp;
	void Update()
	{
		itemUp.position += new Vector3 (0, Time.deltaTime, 0);
	}
}
