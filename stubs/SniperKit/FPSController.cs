// Stand-in for the sniper kit's FPSController: turns the player's view. Aim turns the player (yaw) and the view
// holding the cameras (pitch), slower the more the camera is zoomed in; while zoomed the view sways with the player's
// breath, and holding the breath (Holdbreath(0)) steadies it.
using UnityEngine;

public class FPSController : MonoBehaviour
{
	const float MaxPitch = 80f;
	const float SwayDegrees = 0.5f;
	const float BreathChangePerSecond = 3f;

	Camera normalCamera;
	Transform view;
	float normalFieldOfView;
	float pitch;
	float breath = 1f;
	float breathTarget = 1f;

	void Awake()
	{
		normalCamera = GunHanddle.NormalCamera(this);
		normalFieldOfView = normalCamera.fieldOfView;
		// The pitch turns what holds the cameras and the guns (the camera's parent), or the camera itself when it
		// hangs straight from the player.
		Transform cam = normalCamera.transform;
		view = cam.parent != null && cam.parent != transform ? cam.parent : cam;
		pitch = view.localEulerAngles.x > 180f ? view.localEulerAngles.x - 360f : view.localEulerAngles.x;
	}

	// 1 breathes normally, 0 holds the breath.
	public void Holdbreath(float value)
	{
		breathTarget = value;
	}

	// Turns the view by delta degrees (x to the right, y downwards), once a frame.
	public void Aim(Vector2 delta)
	{
		float zoom = normalCamera.fieldOfView / normalFieldOfView;
		transform.Rotate(0f, delta.x * zoom, 0f, Space.World);
		pitch = Mathf.Clamp(pitch + delta.y * zoom, -MaxPitch, MaxPitch);

		breath = Mathf.MoveTowards(breath, breathTarget, BreathChangePerSecond * Time.deltaTime);
		float sway = SwayDegrees * breath * (1f - zoom);
		view.localEulerAngles = new Vector3(pitch + sway * Mathf.Sin(Time.time * 1.3f), sway * Mathf.Sin(Time.time * 0.9f), 0f);
	}
}
