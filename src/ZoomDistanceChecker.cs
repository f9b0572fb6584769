using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the distance to the point under the screen centre, rounded down to tens of metres, and
/// moves the red aim marker when gravity is on.
/// </summary>
public class ZoomDistanceChecker : MonoBehaviour {

	//Variables related with how the shoot distance is calculated
	int relativeRealWorlSize = 2;
	

	private Text myText = null;

	Camera normalCamera = null;

	public RectTransform RedPoint = null;

//ACTION
	bool gravity = false;
	Vector3 originalGravity;
	Vector2 originalWindSpeed;
	public Camera zoomCam;

	
	/// <summary>
	/// Runs on the first CalculateShootDistance call, so another script can ask for a distance
	/// before this object's first Update. The originals are kept so FixGravity always scales from
	/// them and never compounds.
	/// </summary>
	void Initialize() {
		myText = GetComponent<Text>();
		gravity = AS_SniperKit.Environment.Gravity;
		originalGravity = AS_SniperKit.Environment.GravityDeviation;
		originalWindSpeed = AS_SniperKit.Environment.WindSpeed;
		myFPSInputController fpsInputController = (myFPSInputController)FindObjectOfType(typeof(myFPSInputController));
		normalCamera = fpsInputController.GetNormalCamera();
		RedPoint.gameObject.SetActive(!gravity);
	}
	
	void Update () {
		
		if(gameObject.activeInHierarchy){
			int actualDistance = CalculateShootDistance();
			
			if(actualDistance == -1) myText.text = string.Empty;
			else{
				
				// Integer division rounds down to tens: 137 becomes 130.
				actualDistance = (actualDistance / 10)*10;
				myText.text = string.Empty + actualDistance + "m";
			}
        }
		
	}
	
	//Called from the GunHanddle, from the SliderChange
	public void ActivateZoomDistanceChecker(bool HoldingSniper) {
		//Activate the zoom distance checker object if holding a sniper
		transform.parent.gameObject.SetActive(HoldingSniper);
	}

	//Calculate the distance from the centre of the screen to the target we are aiming to.
	public int CalculateShootDistance() {
		if(!myText) {
			Initialize();
		}
//ACTION

		Vector3 rayOrigin = normalCamera.ScreenToWorldPoint( new Vector3(Screen.width/2, Screen.height/2, 0) );
		Vector3 forwardDirection = normalCamera.transform.forward;
		// The ray is bent by gravity and wind, so the distance and marker follow the expected
		// impact instead of the crosshair.
		if(gravity) forwardDirection = Vector3.Normalize (forwardDirection + AS_SniperKit.Environment.GravityDeviation);
		forwardDirection = Vector3.Normalize (forwardDirection + normalCamera.transform.right * AS_SniperKit.Environment.FixedWindSpeed.x);
		forwardDirection = Vector3.Normalize (forwardDirection + normalCamera.transform.up * AS_SniperKit.Environment.FixedWindSpeed.y);
//END ACTION


		RaycastHit hit; //If a raycast hits a collider, it stores the info in this variable
		Physics.Raycast(rayOrigin, forwardDirection, out hit);
		// A ray that hits nothing leaves distance at 0. -1 means no target.
		if(hit.distance <= 0) {
			RedPoint.gameObject.SetActive(!gravity);
			return -1;
		}
		RedPoint.gameObject.SetActive(true);
		PlaceRedPoint(hit.point);
		FixGravity(hit.distance);
		int distance = (int) hit.distance;
		return distance;
	}


//ACTION CAMERA
	void PlaceRedPoint(Vector3 hitPoint){
		if(!gravity) return;
		RedPoint.position = Vector3.Lerp (RedPoint.position, normalCamera.WorldToScreenPoint (hitPoint), Time.deltaTime * 8);
	}

	void FixGravity(float distance){
		// Scales linearly with 50 m as the unit: at 100 m, gravity and wind are twice the stored
		// originals.
		AS_SniperKit.Environment.GravityDeviation = originalGravity * (distance / 50.0f);
		AS_SniperKit.Environment.WindSpeed = originalWindSpeed * (distance / 50.0f);
	}


}
