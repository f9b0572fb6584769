/*
 * When a Human-tagged collider enters, disables its CharacterController and calls the level
 * manager's ForceBadTime.
 */
using UnityEngine;

public class TriggerEndMission : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Human")
            return;
        other.GetComponent<CharacterController>().enabled = false;
        ((InLevelManager)FindObjectOfType(typeof(InLevelManager))).ForceBadTime();
    }
}
