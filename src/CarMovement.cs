using UnityEngine;

public class CarMovement : MonoBehaviour {
	public int speed = 8;
	public Transform[] WayPoints;
	private int currentWayPoint;
	private int distanceToReachWayPoint = 1;
	public bool stopOnPause = false;
	private InLevelManager inLevelManager;

	Transform[] wheels;

	void Awake()
	{
		if(stopOnPause)
			inLevelManager = (InLevelManager) FindObjectOfType (typeof(InLevelManager));

		// Holds at most four children named "Wheel..."; a fifth would overflow the array. It is cut
		// to the wheels found, so a car with fewer has no empty slots.
		wheels = new Transform[4];
		int i = 0;
		foreach (Transform item in transform) //Recorremos todos ls Hijos
			if (item.name.StartsWith("Wheel"))//Si comíenzan con "Wheel"
			{
				wheels[i] = item;
				i++;
			}
		System.Array.Resize(ref wheels, i);

		AS_BulletHiter bulletHiter = GetComponentInChildren<AS_BulletHiter> ();
		if(bulletHiter!=null)
			bulletHiter.SetIsEnemy (true);
	}
	
	// Update is called once per frame
	void Update () {
		if (stopOnPause && inLevelManager.IsPaused ())
			return;

		// Cars freeze whenever time is slowed, not only when paused.
		if (Time.timeScale < 1)
			return;

		// The car drives along its negative forward axis, so the steering target below is negated
		// too.
		transform.position -= transform.forward * speed * Time.deltaTime;//Movemos el coche recien creado
		
		foreach(Transform wheel in wheels)
			wheel.Rotate(-speed*Time.deltaTime*50, 0, 0); //Agitamos Las ruedas seguramente;
	
		if (WayPoints.Length > 0) {
			// Distance is measured on the ground plane (x, z) so height differences do not stop a
			// waypoint being reached; after the last one it loops to the first.
			if (Vector2.Distance (ToV2(transform.position), ToV2(WayPoints [currentWayPoint].position)) <= distanceToReachWayPoint) {
				currentWayPoint++;

				if (currentWayPoint >= WayPoints.Length)
					currentWayPoint = 0;
			}

			Vector3 destination = -1*(new Vector3 (WayPoints [currentWayPoint].position.x, transform.position.y, WayPoints [currentWayPoint].position.z) - transform.position).normalized;
			
			// Turns gradually toward the waypoint, at 1.5 times the frame time per frame.
			transform.forward = Vector3.Lerp (transform.forward, destination, Time.deltaTime * 1.5f);
		}
	}

	Vector2 ToV2(Vector3 v3)
	{
		return new Vector2 (v3.x, v3.z);
	}
}
