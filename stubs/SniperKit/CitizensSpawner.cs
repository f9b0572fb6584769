// Stand-in for the sniper kit's CitizensSpawner: the citizen models a human can be given (HumanRandomModelChange
// picks one of Objectman to replace itself with).
using UnityEngine;

public class CitizensSpawner : MonoBehaviour
{
	public GameObject[] Objectman;
}
