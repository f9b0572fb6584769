using UnityEngine;

// A player's finger on the screen: drags across the left of it, and the drag that brings the unzoomed view onto a
// point, as a player's eye judges it.
public static class Finger
{
	public static void Drag(float dx, float dy)
	{
		var from = new Vector2(400f, 300f);
		EngineHost.SetTouches(new Touch { fingerId = 1, position = from, phase = TouchPhase.Began });
		EngineHost.Step();
		EngineHost.SetTouches(new Touch { fingerId = 1, position = from + new Vector2(dx, dy), phase = TouchPhase.Moved });
		EngineHost.Step(2);
	}

	public static void AimAt(GameObject player, Vector3 point)
	{
		Transform cam = Camera.main.transform;
		Vector3 to = point - cam.position;
		float yaw = Turn(player.transform.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
		float pitch = Turn(cam.eulerAngles.x, -Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg);
		float sens = player.GetComponent<myFPSInputController>().TouchSensMult;
		Drag(yaw / sens, -pitch / sens);
	}

	static float Turn(float from, float to)
	{
		return ((to - from) % 360f + 540f) % 360f - 180f;
	}
}
