/*
 * Drives a bullet-cam sequence through the inherited ActionCam. Shoot resets the per-shot state
 * and picks a random field of view and side. FirstDetected stores the bullet, target, point and
 * starting distance, and if the camera is not already in action it starts following the bullet and
 * calls TargetDetected. TargetDetected reschedules itself one fixed timestep later for as long as
 * the stored bullet exists. On each pass it recomputes slow motion and camera offsets from the
 * remaining distance and from touch drags and pinches. TargetHited switches to a fixed view behind
 * the stored impact point.
 */
using UnityEngine;

public class myActionCameraPreset : AS_ActionPreset{

	/// <summary>
	/// Scales every camera offset from the bullet; at 1 the follow camera starts one unit to the
	/// side and one unit behind.
	/// </summary>
	private float ZoomMulti = 1.0f;
	int zoom;
	bool detected = false;
	bool IDidShoot = false;
	AS_Bullet bullet;
	AS_BulletHiter target;
	Vector3 point;
	float initialDistance;
	float slowMotionMultiplier = 1.0f;
	/// <summary>
	/// Drawn once in FirstDetected: below 0.5 selects the slow motion that falls with distance,
	/// otherwise the one that dips near 35% of the way.
	/// </summary>
	float random;
	/// <summary>
	/// Sign of the sideways oscillation, +1 or -1, chosen per shot.
	/// </summary>
	float rightLeft = 1.0f;

	/// <summary>
	/// Vector2.zero here, and -1 for the pinch distance, mean no anchor has been recorded for the
	/// current touch.
	/// </summary>
	Vector2 initialTouchInput = Vector2.zero;
	float initialDistanceBetweenTouches = -1;
	/// <summary>
	/// -999 marks that no previous pass has stored a value since the last Shoot.
	/// </summary>
	float previousSlowMotionValue = -999;
	float previousOscilation = -999;
	float previousVerticalOscilation = -999;
	float previousTouchedZoom = -999;
	/// <summary>
	/// Becomes true only after a pass with no touches, so a finger already on the screen when the
	/// shot starts is ignored until it is lifted.
	/// </summary>
	bool ICanTouch = false;
	bool alreadyTouched = false;
	
	public override void Shoot(GameObject bullet)
	{
		if (!ActionCam) return;

		// The integer Random.Range excludes its maximum, so the field of view is 13 to 22.
		zoom = Random.Range(13, 23);
		rightLeft = (Random.value > 0.5f)? -1:1;
		initialTouchInput = Vector2.zero;
		initialDistanceBetweenTouches = -1;
		previousSlowMotionValue = -999;
		previousOscilation = -999;
		previousVerticalOscilation = -999;
		previousTouchedZoom = -999;
		ICanTouch = false;
		alreadyTouched = false;
		
		detected = false;
		
		ActionCam.FOVTarget = zoom;
		ActionCam.InAction = false;
		ActionCam.SetPosition(bullet.transform.position, false);
		
		base.Shoot(bullet);
	}
	
	public override void FirstDetected(AS_Bullet bullet, AS_BulletHiter target, Vector3 point)
	{
		this.bullet = bullet;
		this.target = target;
		this.point = point;

		initialDistance = Vector3.Distance(bullet.transform.position, target.transform.position);

		random = Random.value;

		if (!ActionCam) return;
		
		// If the camera is already in action, only the base handling runs and no follow loop is
		// started from here.
		if (ActionCam.InAction == false)
		{
			ActionCam.FOVTarget = zoom;
			ActionCam.ObjectLookAt = bullet.gameObject;
			ActionCam.Follow = true;
			ActionCam.ActionBullet(10);
			ActionCam.LengthMult = 0.2f;
			// Uses the bullet's own axes, placing the camera ZoomMulti to its right and ZoomMulti
			// behind it.
			ActionCam.SetPosition(bullet.transform.position + bullet.transform.right * ZoomMulti - bullet.transform.forward * ZoomMulti, ActionCam.Detected);
			ActionCam.CameraOffset = -Vector3.right;
			detected = true;
			
			TargetDetected(bullet, target, point);
		}
		
		base.FirstDetected(bullet, target, point);
	}

	public override void TargetDetected(AS_Bullet bullet, AS_BulletHiter target, Vector3 point)
	{
		if (!ActionCam) return;

		// After ActionCam reports a hit the camera is left untouched, but the Invoke at the end
		// still keeps the loop going.
		if (ActionCam.HitTarget == false)
		{
			
			
			float distance = Vector3.Distance(bullet.transform.position, target.transform.position);

			float slowMotionValue = 0;


			// Example with initialDistance 100 and distance 50: this branch gives 50/100/10 =
			// 0.05, the other gives |50-35|/50/15 = 0.02, and each then gets +0.01 for the long
			// shot.
			if(random < 0.5f){
				//From near camera to near target
				slowMotionValue = distance / initialDistance / 10;

				if(initialDistance > 80){
					slowMotionValue += initialDistance / 10000;
				}

				//0.001 is too static
				if(slowMotionValue < 0.005f){
					// Values under the floor are pulled 70% of the way up to it, so 0.001 becomes
					// 0.0038.
					slowMotionValue = Mathf.Lerp(slowMotionValue, 0.005f, 0.7f);
				}
			}else{
				slowMotionValue = Mathf.Abs(distance - initialDistance * 0.35f) / (initialDistance / 2) / 15;

				if(initialDistance > 80){
					slowMotionValue += initialDistance / 10000;
				}

				//0.001 is too static
				if(slowMotionValue < 0.01f){
					slowMotionValue = Mathf.Lerp(slowMotionValue, 0.01f, 0.7f);
				}
			}
			slowMotionValue *= slowMotionMultiplier;
			
			//calculate oscilation
			float oscilationMultiplier = Mathf.Max(initialDistance / 40, 1);
			float oscilation = ((initialDistance/2) - distance ) / initialDistance / oscilationMultiplier;
			oscilation *= rightLeft;

			// Damping can only rise here, to at least initialDistance/350 (0.4 at 140 units), and
			// is capped at 0.65.
			ActionCam.Damping = Mathf.Max(ActionCam.Damping, initialDistance / 350);
			ActionCam.Damping = Mathf.Min(ActionCam.Damping, 0.65f);


			float verticalOscilation = 0;

			float touchedZoom = 0;


			if(Input.touchCount == 0) ICanTouch = true;

			if(ICanTouch && Input.touchCount > 0){ //oscilate and zoom if touching the screen
				alreadyTouched = true;

				// While touching, slow motion is pinned at 0.003 whatever the distance.
				slowMotionValue = 0.003f;

				Vector2 touchPosition = Input.GetTouch(0).position;
				touchPosition.x /= Screen.width;
				touchPosition.y /= Screen.height;


				// The first touched pass stores the normalized anchor. On later passes the drag
				// from it becomes the offset, with a drag of 0.1 screen giving 0.3.
				if(initialTouchInput == Vector2.zero){
					initialTouchInput = touchPosition;
				}else{
					oscilation = initialTouchInput.x - touchPosition.x;
					oscilation *= 3;

					verticalOscilation = initialTouchInput.y - touchPosition.y;
					verticalOscilation *= 3;
				}
				

				if(Input.touchCount > 1){
					Vector2 secondTouchPosition = Input.GetTouch(1).position;
					secondTouchPosition.x /= Screen.width;
					secondTouchPosition.y /= Screen.height;

					float distanceBetweenTouches = Vector2.Distance(touchPosition, secondTouchPosition);

					if(initialDistanceBetweenTouches == -1){
						initialDistanceBetweenTouches = distanceBetweenTouches;	
					}else{
						Vector2 lastTouchPosition = Input.GetTouch(1).position;
						lastTouchPosition.x /= Screen.width;
						lastTouchPosition.y /= Screen.height;

						// Pinching in from 0.4 to 0.3 apart gives 1.5; spreading the fingers is
						// limited to -0.8.
						touchedZoom = (initialDistanceBetweenTouches - distanceBetweenTouches ) * 15;
						touchedZoom = Mathf.Max(touchedZoom, -0.8f);
					}
				}else{
					// With a single finger, the zoom stored on the previous pass is carried over.
					if(touchedZoom != -999) touchedZoom = previousTouchedZoom;
				}


			}else{
				// Clearing the anchors makes the next touch start from a fresh reference.
				initialTouchInput = Vector2.zero;
				initialDistanceBetweenTouches = -1;

				// After a touch ends, slow motion eases 1.5% per pass toward the computed value,
				// while the last touched offsets and zoom stay frozen.
				if(previousSlowMotionValue != -999 && alreadyTouched){
					slowMotionValue = Mathf.Lerp(previousSlowMotionValue, slowMotionValue, 0.015f);
					oscilation = previousOscilation;
					verticalOscilation = previousVerticalOscilation;
					touchedZoom = previousTouchedZoom;
				}
			}

			previousSlowMotionValue = slowMotionValue;
			previousOscilation = oscilation;
			previousVerticalOscilation = verticalOscilation;
			previousTouchedZoom = touchedZoom;

			ActionCam.Follow = true;
			ActionCam.ActionBullet(10);
			ActionCam.SlowmotionNow(slowMotionValue, 10);
			ActionCam.LengthMult = 0.2f;
			
			// The backward offset shrinks as the sideways swing grows: ZoomMulti/1.5 at
			// oscillation 0, ZoomMulti/2.5 at 1. A small upward lift is also divided by the
			// oscillation multiplier.
			Vector3 camPos = bullet.transform.position + 
								oscilation * bullet.transform.right * ZoomMulti - 
								bullet.transform.forward * ZoomMulti / (Mathf.Abs(oscilation)+1.5f) + 
								verticalOscilation * ZoomMulti * bullet.transform.up + bullet.transform.up / 10 / oscilationMultiplier;

			// A positive touchedZoom, from pinching in, moves the camera away from the bullet
			// along the line between them; a negative value moves it closer by at most 0.8.
			camPos -= (bullet.transform.position - camPos).normalized * touchedZoom;

			ActionCam.SetPosition(camPos, ActionCam.Detected);
			ActionCam.CameraOffset = Vector3.right;
		}
		base.TargetDetected(bullet, target, point);
		// Repeats one physics step later through myTargetDetected.
		Invoke("myTargetDetected", Time.fixedDeltaTime);
	}
	
	void myTargetDetected()
	{
		// A destroyed bullet compares equal to null in Unity, which ends the loop.
		if(this.bullet != null)
		   TargetDetected(this.bullet, this.target, this.point);
	}

	public override void TargetHited(AS_Bullet bullet, AS_BulletHiter target, Vector3 point)
	{
		if (!ActionCam) return;
		
		ActionCam.FOVTarget = 20;
		ActionCam.ActionBullet(2);
		ActionCam.ObjectLookAt = null;
		ActionCam.SlowmotionNow(0.1f, 1.6f);
		ActionCam.Follow = false;
		// Uses the bullet and point stored in FirstDetected rather than the parameters.
		ActionCam.SetPosition(this.point - this.bullet.transform.forward * 5 * ZoomMulti, true);
		ActionCam.lookAtPosition = this.point;
		base.TargetHited(this.bullet, this.target, this.point);
	}
}
