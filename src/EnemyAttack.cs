/*
 * Plays the assigned shoot clip on the AudioSource, turns off the Enemy component, faces the
 * object tagged MainCamera and plays the FireGun animation.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    public AudioClip shootSound;

    public void Attack()
    {
        AudioSource aSource = GetComponent<AudioSource>();
        aSource.clip = shootSound;
        aSource.Play();
        GetComponent<Enemy>().enabled = false;
        transform.LookAt((GameObject.FindGameObjectWithTag("MainCamera")).transform);
        GetComponent<Animation>().Play("FireGun");
    }
}
