// Stand-in for the sniper kit's AS_ActionPreset: how the action camera films a bullet. A bullet calls Shoot when it is
// fired and, when it films the shot, FirstDetected as it sets off towards its target and TargetHited when it gets
// there; a preset (myActionCameraPreset) moves the camera in these and calls TargetDetected as the bullet flies.
using UnityEngine;

public class AS_ActionPreset : MonoBehaviour
{
	AS_ActionCamera actionCam;

	public AS_ActionCamera ActionCam
	{
		get
		{
			if (!actionCam)
				actionCam = (AS_ActionCamera)FindObjectOfType(typeof(AS_ActionCamera));
			return actionCam;
		}
	}

	public virtual void Shoot(GameObject bullet)
	{
		if (!ActionCam)
			return;
		ActionCam.Detected = false;
		ActionCam.HitTarget = false;
	}

	public virtual void FirstDetected(AS_Bullet bullet, AS_BulletHiter target, Vector3 point)
	{
		if (ActionCam)
			ActionCam.Detected = true;
	}

	public virtual void TargetDetected(AS_Bullet bullet, AS_BulletHiter target, Vector3 point)
	{
	}

	public virtual void TargetHited(AS_Bullet bullet, AS_BulletHiter target, Vector3 point)
	{
		if (ActionCam)
			ActionCam.HitTarget = true;
	}
}
