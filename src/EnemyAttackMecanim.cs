/*
 * Plays an enemy's shot with a sound and the Shoot animator trigger; the local Attack also idles
 * the HumanMecanim and turns to face the main camera.
 */
using UnityEngine;

public class EnemyAttackMecanim : MonoBehaviour {

    public AudioClip shootSound;    

    private AttachWeapon attachWeapon;
	
	void Awake()
	{
        attachWeapon = GetComponent<AttachWeapon>();
    }

    public bool Attack()
    {
        // An AttachWeapon with useWeapon off blocks the shot and Attack returns false; without an
        // AttachWeapon the attack always goes ahead.
        if (attachWeapon != null && !attachWeapon.useWeapon)
            return false;

        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = shootSound;
        audio.Play();                

        GetComponent<HumanMecanim>().action = HumanMecanim.Actions.Idle;
        transform.LookAt(GameObject.FindGameObjectWithTag("MainCamera").transform);
        GetComponent<Animator>().SetTrigger("Shoot");

        return true;
	}

    public void AttackMultiplayer()
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = shootSound;
        audio.Play();

        GetComponent<Animator>().SetTrigger("Shoot");
    }
}
