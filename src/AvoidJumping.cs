using UnityEngine;

public class AvoidJumping : MonoBehaviour {
	private Camera actionCamera;
	// Use this for initialization
	void Awake () {
		actionCamera = FindObjectOfType<AS_ActionCamera> ().GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (actionCamera.enabled == true) {
			// Physics steps at 40% of the initial step while the action camera is on; once it
			// turns off the step is restored and this component disables itself.
			Time.fixedDeltaTime = AS_ActionCamera.initialFixedTimeStep*0.4f;
		} else {
			Time.fixedDeltaTime = AS_ActionCamera.initialFixedTimeStep;
			this.enabled = false;
		}
	}
}
