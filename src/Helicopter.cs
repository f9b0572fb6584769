/*
 * Animates a helicopter by spinning two child propellors and bobbing it up and down around
 * initialPos. When waypointsParent is set, it also moves initialPos through that object's children
 * in order and loops back to the first. Bobbing and travel share initialPos, so the bob offset
 * rides on the moving base position instead of building up. Crash swaps in the crashed prefab
 * once, reports the kill to InLevelManager and destroys this object.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour {

    private Transform propellorLarge;
    private Transform propellorSmall;
    private int propellorSpeed = 30;

    public bool oscilate = true;
    private Vector3 initialPos;
    private float oscilationSpeed = 0.5f;
    private float oscilationRadius = 0.5f;

    public GameObject crashedPrefab;

    public float Speed = 6f;
    public bool verticalRotation = true;
    private InLevelManager inLevelManager;
    public bool StopOnPause = true;

    public Transform waypointsParent;
    private int waypointIndex=0;

	void Awake () {

        propellorLarge = transform.Find("Propellor_Large");
        propellorSmall = transform.Find("Propellor_Small");

        inLevelManager = (InLevelManager)GameObject.FindObjectOfType(typeof(InLevelManager));
    }

    void Start()
    {
        initialPos = transform.localPosition;
    }
	
	// Update is called once per frame
	void Update () {

        propellorLarge.RotateAround(propellorLarge.up, propellorSpeed * Time.deltaTime);
        propellorSmall.RotateAround(propellorSmall.right, propellorSpeed * Time.deltaTime);

        if (oscilate)
        {            
            var pos = initialPos;                        
            // PingPong over 0..2·radius minus the radius gives −0.5..+0.5 around the base height,
            // one full cycle every 4 s at speed 0.5.
            pos.y += Mathf.PingPong(Time.time * oscilationSpeed, oscilationRadius*2) - oscilationRadius;
            transform.localPosition = pos;
        }
        else
        {
            transform.localPosition = initialPos;
        }

        if (waypointsParent)
        {            
            // Returning here while paused freezes travel, but the propellors and bobbing above
            // keep moving.
            if (StopOnPause && inLevelManager.IsPaused())            
                return;                        

            var nextWaypoint = waypointsParent.GetChild(waypointIndex).position;

            initialPos = Vector3.MoveTowards(initialPos, nextWaypoint, Speed * Time.deltaTime);
            var newForward = (nextWaypoint - initialPos).normalized;
            // transform.forward is turned away from the waypoint, opposite to the direction of
            // travel.
            newForward *= -1;

            transform.forward = Vector3.Lerp(transform.forward, newForward, Time.deltaTime * 1.5f);

            // Without verticalRotation the vertical part is dropped so the helicopter stays level;
            // otherwise its forward y is clamped to ±0.25.
            if(!verticalRotation)
                transform.forward = transform.forward - new Vector3(0f, transform.forward.y, 0f);
            else if(Mathf.Abs(transform.forward.y)>0.25f)
            {
                var fix = transform.forward;
                fix.y = transform.forward.y > 0 ? 0.25f : -0.25f;
                transform.forward = fix;
            }
            
            // Advances once within 0.1 units of the waypoint, wrapping to index 0 after the last
            // child.
            if (initialPos.AlmostEquals(nextWaypoint, 0.1f))
            {
                waypointIndex++;
                if (waypointIndex >= waypointsParent.childCount)
                    waypointIndex = 0;
            }
        }
    }

    bool alreadyCrashed = false;

    public void Crash()
    {
        if (alreadyCrashed)
            return;

        alreadyCrashed = true;

        var c = (GameObject)GameObject.Instantiate(crashedPrefab, transform.position, transform.rotation);
        c.transform.localScale = transform.localScale;

        if (name.Contains("Apache"))
        {
            c.transform.position += new Vector3(0, 1.1f, 0);
        }

        inLevelManager.EnemyKilled(gameObject);

        Destroy(gameObject);
    }
}
