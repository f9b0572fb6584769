// Stand-in for the sniper kit's GunHanddle: the player's weapon hand. It takes the weapon the player chose
// (InGameWeaponInvocation), switches between the guns it holds, zooms the normal camera with the zoom slider (showing
// the breath and distance interface while zoomed) and fires: a bullet (AS_Bullet) leaves the camera's centre along the
// view, bent by the environment's gravity and wind as ZoomDistanceChecker computes it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GunHanddle : MonoBehaviour
{
	public GameObject breathInterface;
	public ZoomDistanceChecker zoomDistanceChecker;

	List<Gun> guns = new List<Gun>();
	Slider zoomSlider;
	Camera normalCamera;
	float normalFieldOfView;

	public Gun CurrentGun { get; private set; }
	public int GunIndex { get; private set; }

	void Awake()
	{
		normalCamera = NormalCamera(this);
		normalFieldOfView = normalCamera.fieldOfView;
		Gun[] placed = GetComponentsInChildren<Gun>(true);
		InGameWeaponInvocation invocation = (InGameWeaponInvocation)FindObjectOfType(typeof(InGameWeaponInvocation));
		if (invocation)
			invocation.InvokeSelectedWeapon();
		// The guns placed in the scene are on their way out when the chosen weapon was just brought in.
		guns = GetComponentsInChildren<Gun>(true).Where(g => !invocation || !placed.Contains(g)).ToList();
		if (guns.Count > 0)
			SwitchGun(0);
	}

	// The camera the player aims with: the one the input controller holds, else the main camera.
	internal static Camera NormalCamera(Component player)
	{
		myFPSInputController controller = player.GetComponent<myFPSInputController>();
		if (controller && controller.GetNormalCamera())
			return controller.GetNormalCamera();
		return Camera.main;
	}

	public void SetZoomSlider(Slider slider)
	{
		zoomSlider = slider;
	}

	// The slider's value from its minimum (no zoom) to its maximum (the gun's full magnification).
	public void MySliderZoom(float value)
	{
		float amount = zoomSlider ? Mathf.InverseLerp(zoomSlider.minValue, zoomSlider.maxValue, value) : Mathf.Clamp01(value);
		// A zoom point is 1.5 more magnifications: Zoom 4 magnifies up to 7 times.
		float magnification = 1f + amount * (CurrentGun ? CurrentGun.zoom : 0f) * 1.5f;
		normalCamera.fieldOfView = normalFieldOfView / magnification;
		bool zoomed = magnification > 1f;
		if (breathInterface)
			breathInterface.SetActive(zoomed);
		if (zoomDistanceChecker)
			zoomDistanceChecker.ActivateZoomDistanceChecker(zoomed);
	}

	public bool CurrentGunIsAuto()
	{
		return CurrentGun && CurrentGun.type == WeaponsDatabase.WeaponType.MachineGun;
	}

	public bool SoundSuppressor()
	{
		GunInGame gun = CurrentGun as GunInGame;
		return gun && Data.GetWeaponSaveData(gun.WeaponId).SoundSuppressor;
	}

	public void SwitchGun()
	{
		if (guns.Count > 0)
			SwitchGun((GunIndex + 1) % guns.Count);
	}

	// Shows the gun at index, hides the others, and puts the view back to what the slider says.
	public void SwitchGun(int index)
	{
		for (int i = 0; i < guns.Count; i++)
			guns[i].gameObject.SetActive(i == index);
		GunIndex = index;
		CurrentGun = guns[index];
		MySliderZoom(zoomSlider ? zoomSlider.value : 0f);
	}

	// Fires the current gun when it is ready; false when it isn't.
	public bool Shoot()
	{
		if (!CurrentGun || !CurrentGun.Ready)
			return false;
		// The distance check brings gravity and wind to the distance aimed at.
		if (zoomDistanceChecker)
			zoomDistanceChecker.CalculateShootDistance();
		Transform view = normalCamera.transform;
		Vector3 origin = normalCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Vector3 direction = view.forward;
		AS_Environment environment = AS_SniperKit.Environment;
		if (environment)
		{
			if (environment.Gravity)
				direction = Vector3.Normalize(direction + environment.GravityDeviation);
			direction = Vector3.Normalize(direction + view.right * environment.FixedWindSpeed.x);
			direction = Vector3.Normalize(direction + view.up * environment.FixedWindSpeed.y);
		}
		CurrentGun.Fired();

		InGameWeaponInvocation invocation = (InGameWeaponInvocation)FindObjectOfType(typeof(InGameWeaponInvocation));
		GameObject bullet = invocation && invocation.bulletsPacker ? Instantiate(invocation.GetRandomBullet()) : new GameObject("Bullet");
		bullet.SetActive(true);
		AS_Bullet shot = bullet.GetComponent<AS_Bullet>() ?? bullet.AddComponent<AS_Bullet>();
		shot.Launch(origin, direction, CurrentGun.damage);
		return true;
	}
}
