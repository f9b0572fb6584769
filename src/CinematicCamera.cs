using UnityEngine;

/// <summary>
/// The level's cinematic camera. At the end of a won level it is placed Height above and
/// Distance back from the point where the last enemy fell, and circles that point at OrbitSpeed
/// degrees a second, always looking at it.
/// </summary>
public class CinematicCamera : MonoBehaviour
{
	public float Distance = 6f;
	public float Height = 2f;
	public float OrbitSpeed = 15f;

	private bool showingEnd;
	private Vector3 focus;

	public void ShowEndofLevelCinematic(Vector3 lastEnemyKilled)
	{
		focus = lastEnemyKilled;
		transform.position = focus + new Vector3(0f, Height, -Distance);
		transform.LookAt(focus);
		showingEnd = true;
	}

	void LateUpdate()
	{
		if (!showingEnd)
		{
			return;
		}
		transform.RotateAround(focus, Vector3.up, OrbitSpeed * Time.deltaTime);
		transform.LookAt(focus);
	}
}
