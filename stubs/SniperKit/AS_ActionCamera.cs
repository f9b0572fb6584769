// Stand-in for the sniper kit's AS_ActionCamera: the bullet-time camera. Its Camera is on (and every other camera
// off) while a shot is filmed: ActionBullet keeps it on for so many real seconds, SlowmotionNow slows time for so many.
// Meanwhile it moves to the position asked (at once, or eased by Damping), follows and looks at ObjectLookAt (shifted by
// CameraOffset * LengthMult in the object's axes) or at lookAtPosition, and eases its field of view to FOVTarget.
// Only the kill that ends the mission is filmed (InLevelManager.UseActionCamera).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AS_ActionCamera : MonoBehaviour
{
	public static float initialFixedTimeStep = 0.02f;

	public float FOVTarget = 40f;
	public bool InAction;
	public bool Detected;
	public bool HitTarget;
	public bool Follow;
	public GameObject ObjectLookAt;
	public Vector3 lookAtPosition;
	public Vector3 CameraOffset;
	public float LengthMult = 1f;
	public float Damping = 0.3f;

	Camera cam;
	Vector3 positionTarget, followOffset;
	float actionEnd, slowmotionEnd;
	bool slowmotion;
	List<Camera> camerasOff = new List<Camera>();

	void Awake()
	{
		cam = GetComponent<Camera>();
		cam.enabled = false;
		initialFixedTimeStep = Time.fixedDeltaTime;
		positionTarget = transform.position;
	}

	// Whether a shot with this damage at this hit box is filmed: one that kills the enemy whose death ends the mission.
	internal bool Films(AS_BulletHiter target, int damage)
	{
		InLevelManager level = (InLevelManager)FindObjectOfType(typeof(InLevelManager));
		DamageManager life = target.Manager;
		return level && level.UseActionCamera() && target.IsEnemy && life && life.hp <= (target.IsHead ? damage * 2 : damage);
	}

	public void SetPosition(Vector3 position, bool damping)
	{
		positionTarget = position;
		if (ObjectLookAt)
			followOffset = position - ObjectLookAt.transform.position;
		if (!damping)
			transform.position = position;
	}

	// Films for length real seconds from now.
	public void ActionBullet(float length)
	{
		InAction = true;
		actionEnd = Time.realtimeSinceStartup + length;
		if (cam.enabled)
			return;
		camerasOff = FindObjectsOfType<Camera>().Where(c => c != cam && c.enabled).ToList();
		foreach (Camera other in camerasOff)
			other.enabled = false;
		cam.enabled = true;
	}

	// Runs time at timeScale for length real seconds from now.
	public void SlowmotionNow(float timeScale, float length)
	{
		slowmotion = true;
		slowmotionEnd = Time.realtimeSinceStartup + length;
		Time.timeScale = timeScale;
		Time.fixedDeltaTime = initialFixedTimeStep * timeScale;
	}

	void NormalTime()
	{
		slowmotion = false;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = initialFixedTimeStep;
	}

	void Update()
	{
		if (slowmotion && Time.realtimeSinceStartup >= slowmotionEnd)
			NormalTime();
		if (cam.enabled && Time.realtimeSinceStartup >= actionEnd)
		{
			InAction = Detected = HitTarget = false;
			ObjectLookAt = null;
			if (slowmotion)
				NormalTime();
			cam.enabled = false;
			foreach (Camera other in camerasOff)
				if (other)
					other.enabled = true;
			camerasOff.Clear();
		}
	}

	void LateUpdate()
	{
		if (!cam.enabled)
			return;
		// Eased in real time: Damping is the share of the way left after a thirtieth of a second.
		float step = 1f - Mathf.Pow(Mathf.Clamp01(Damping), Time.unscaledDeltaTime * 30f);
		if (Follow && ObjectLookAt)
			positionTarget = ObjectLookAt.transform.position + followOffset;
		transform.position = Vector3.Lerp(transform.position, positionTarget, step);
		Vector3 look = ObjectLookAt ? ObjectLookAt.transform.position + ObjectLookAt.transform.rotation * (CameraOffset * LengthMult) : lookAtPosition;
		if ((look - transform.position).sqrMagnitude > 1e-6f)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(look - transform.position), step);
		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, FOVTarget, step);
	}

	void OnDestroy()
	{
		if (slowmotion)
			NormalTime();
	}
}
