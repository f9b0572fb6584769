/*
 * Spawns one floor blood decal once the body has been down over 0.8 seconds, its first Rigidbody
 * has slowed below 1 unit per second, and a downward ray hits ground. It then disables itself.
 */
using UnityEngine;

public class InvokeFloorBlood : MonoBehaviour {

    public GameObject FloorBlood;
    Rigidbody myHips;
    float timeSinceIDead = 0f;

    void Awake () {
        myHips = GetComponentInChildren<Rigidbody>();     
    }

	// Update is called once per frame
    void Update() {
		timeSinceIDead += Time.deltaTime;	
        if (timeSinceIDead > .8f) {
            if (myHips.velocity.magnitude < 1) {
                RaycastHit hit;
                bool thereIsGround = Physics.Raycast(myHips.transform.position, Vector3.down, out hit);
                if (thereIsGround) {
                    Transform thisShouldBeBlood = Instantiate(FloorBlood).transform;
                    // Placed 1/70 unit above the hit point and shifted a fifth along the hips'
                    // horizontal forward.
                    thisShouldBeBlood.position = hit.point + Vector3.up / (70f) + new Vector3(myHips.transform.forward.x, 0, myHips.transform.forward.z) / 5f;
                    // Facing the ground first, then rolled to the body's heading about that facing.
                    thisShouldBeBlood.forward = -hit.normal;
                    thisShouldBeBlood.eulerAngles = new Vector3(thisShouldBeBlood.eulerAngles.x, thisShouldBeBlood.eulerAngles.y, myHips.transform.eulerAngles.y);
                    enabled = false;
                }
            }
        }
	}
}
