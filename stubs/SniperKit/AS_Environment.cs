// Stand-in for the sniper kit's AS_Environment: the level's gravity and wind, which bend every shot (GunHanddle)
// and the distance check (ZoomDistanceChecker). It registers itself as AS_SniperKit.Environment when it wakes.
using UnityEngine;

public class AS_Environment : MonoBehaviour
{
	// The deviations hold for a 50 m shot; ZoomDistanceChecker.FixGravity rescales them to the distance aimed at.
	public bool Gravity;
	public Vector3 GravityDeviation = new Vector3(0f, -0.002f, 0f);
	public Vector2 WindSpeed;

	// The wind as a deviation of the shot's direction: a bullet at 1000 m/s drifts WindSpeed / 1000 radians.
	const float BulletSpeed = 1000f;

	public Vector2 FixedWindSpeed
	{
		get { return WindSpeed / BulletSpeed; }
	}

	void Awake()
	{
		AS_SniperKit.Environment = this;
	}

	void OnDestroy()
	{
		if (AS_SniperKit.Environment == this)
			AS_SniperKit.Environment = null;
	}
}
