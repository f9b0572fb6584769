/*
 * Drives a non-player human with a CharacterController and an Animator. Start sets up the
 * behaviour chosen by action, caches components, and looks up the level manager and the player
 * only when a flag needs them. Each Update checks for running away, far-range shooting and facing
 * the player. It then returns early for stationary actions or a paused level; otherwise it steers
 * toward targetPosition, with the state field choosing walk, stand or straight movement, and
 * applies its own gravity. Shooting actions run ShootLoop, which reschedules itself through Invoke
 * and can report hits to the level manager.
 */
using UnityEngine;

[RequireComponent (typeof(DamageManager))]
[RequireComponent(typeof(CharacterController))]
public class HumanMecanim : MonoBehaviour {
	
	public bool isEnemy = true;
	/// <summary>
	/// Never ignores pausing; BeginningAndEnd freezes the human whenever the level manager is
	/// paused; Beginning freezes it only while paused and CheckEnd is still false.
	/// </summary>
	public enum PausedAt{Never, BeginningAndEnd, Beginning} public PausedAt pausedAt;
	private InLevelManager inLevelManager;
	
	public enum Actions{WalkInsideArea, RunForward, Sniper, WalkForward, ShootInALoop, Idle, Multiplayer} public Actions action;
	/// <summary>
	/// With ShootWhenClose, Update switches the human to ShootInALoop once the player is nearer
	/// than this many units.
	/// </summary>
	private int distanceConsideredClose = 10;
	public bool ShootWhenClose;
	private int maxRandomShootsToReceiveDamage = 6;
	private int numberOfShootsToPlayer = 0;
	/// <summary>
	/// Number of shots that make up one hit on the player under ShootWhenClose; integer
	/// Random.Range excludes the maximum, so it is drawn from 2 to 5.
	/// </summary>
	private int shootsToReceiveDamage;
	
	/// <summary>
	/// With ShootWhenFar, CheckShootWhenFar fires once when the player leaves this radius.
	/// </summary>
	private int distanceConsideredFar = 25;
	public bool ShootWhenFar;
	private bool playerInRange = false;
					
	public bool lookAtPlayer;
	private Transform playerTransform;
	
	public bool moveTowardsPlayer;
	public int timeToStartMoving = 0;
	/// <summary>
	/// -1 means the start time has not been recorded yet; the first unpaused moving Update stores
	/// Time.time here.
	/// </summary>
	private float timeWhenGameStarted = -1; 
	public Collider areaMov;
	/// <summary>
	/// Vertical speed written into moveDirection.y each frame; it grows more negative while
	/// GroundChecking reports no ground.
	/// </summary>
	private float fallvelocity = 0.0f;
	
	public float GravityMult = 1;
	public float Slip = 1;
	public float Speed = 2.0f;
	
	private Vector3 moveDirection = Vector3.zero;
	private Transform Myself;
	public AudioClip[] footstepSound;
	public Vector3 targetPosition;
	public float timethink = 0;
	/// <summary>
	/// 0 walks to the target, 1 stands still, 2 moves straight for forward actions; -1 matches no
	/// case until Update sets 2.
	/// </summary>
	private int state = 0;
	private CharacterController characterController;
	private Animator animator;
	private AudioSource audioSource;
	private float DistanceToGround = 0.1f;
	private bool generateFloorCollider;
	
	public bool randomRotation;
	public enum WhenRunAway{None, AfterFirstShoot, AfterVictory, AfterEnd, AtTheVeryBeginning} public WhenRunAway whenRunAway;
	public Transform PlaceToRunAway;
	private bool isGrounded;
	
	
	void Start () {
		
		shootsToReceiveDamage = Random.Range(2, maxRandomShootsToReceiveDamage);
		
		if(generateFloorCollider){
			
			GameObject floor = new GameObject();
			floor.transform.SetParent(null);
			floor.name = "floor";
			floor.AddComponent<BoxCollider> ();
			floor.transform.position = transform.position - new Vector3(0, 0.5f, 0);
			floor.transform.localScale = new Vector3(7, 1, 7);
			
			generateFloorCollider = false;
		}
		
		// For WalkInsideArea the area is detached so it stays put while the human moves; other
		// actions never sample it, so it is destroyed.
		if(areaMov){
			if(action == Actions.WalkInsideArea){
				areaMov.transform.SetParent(null);
			}else{
				Destroy(areaMov.gameObject);
			}
		}
		
		if(randomRotation){
			transform.eulerAngles = new Vector3(0, Random.Range(0, 360), 0); 
		}
		
		
		
		// The pause, run-away and shooting paths are the only ones that read inLevelManager, and
		// they do so only under these same settings.
		if(pausedAt != PausedAt.Never || whenRunAway != WhenRunAway.None || ShootWhenClose || ShootWhenFar)
			inLevelManager = (InLevelManager)FindObjectOfType(typeof(InLevelManager));

		
		// The player is found by its "Player" tag.
		if(lookAtPlayer || ShootWhenClose || moveTowardsPlayer || ShootWhenFar)
			playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		
		// Every AS_BulletHiter in the hierarchy is told its root object, damage manager and enemy
		// flag.
		AS_BulletHiter[] BulletHiters =  GetComponentsInChildren<AS_BulletHiter>();	
		foreach(AS_BulletHiter BH in BulletHiters){	
			BH.SetRootObject(gameObject);	
			BH.SetDamageManager(GetComponent<DamageManager>());
			BH.SetIsEnemy(isEnemy);
		}
		
		if(Myself == null)
			Myself = gameObject.transform;
		
		characterController = GetComponent<CharacterController>();
		animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();
		
		if(action == Actions.Idle)
			Invoke ("RestartIdle", Random.value*3);
		
		if(action == Actions.RunForward || action == Actions.WalkForward){
			if(action == Actions.RunForward){
				// Speed is multiplied by 5 (the default of 2 becomes 10) unless a
				// HumanRandomModelChange with DoTheChange set is attached.
				if(GetComponent<HumanRandomModelChange>()== null || !GetComponent<HumanRandomModelChange>().DoTheChange)
					Speed *= 5;
				
				animator.SetBool ("Run", true);
			}else
				animator.SetBool ("Walk", true);
			// The target is 200 units straight ahead; state -1 is replaced by 2 on the first
			// moving Update.
			targetPosition = transform.position + transform.forward*200;
			state = -1;
		}
		
		if(moveTowardsPlayer){
			// The target is set once, at the player's x and z and the human's own height. For
			// wandering actions, Update replaces it on its first pick if timethink is still 0.
			targetPosition = new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z);
		}
		
		if(action == Actions.Sniper)
			animator.SetTrigger("Sniper");
		
		if(action == Actions.Multiplayer)
			animator.SetTrigger("Multiplayer");
		if(action == Actions.ShootInALoop)
			InitializeShootInALoop();
	}
	
	/// <summary>
	/// Skips shooting while paused according to pausedAt. ShootWhenClose always shoots,
	/// ShootWhenFar shoots only while the player is in range, and lookAtPlayer shoots only with
	/// line of sight; with none of these set it always shoots. It reschedules itself
	/// unconditionally after 0 to 2 seconds.
	/// </summary>
	void ShootLoop(){
		if(!(pausedAt == PausedAt.BeginningAndEnd && inLevelManager.IsPaused())){
			if(!(pausedAt == PausedAt.Beginning && inLevelManager.IsPaused() && !inLevelManager.CheckEnd())){
				bool shootPlayer = false;
				
				if(ShootWhenClose)
					shootPlayer = true;
				else if(ShootWhenFar)
					shootPlayer = playerInRange;
				else if (lookAtPlayer){
					RaycastHit	hit;
					// The ray starts 2 units above the origin and counts as a sighting only if the
					// first collider hit is tagged Player.
					if (Physics.Raycast(transform.position+transform.up*2, playerTransform.position-(transform.position+transform.up*2), out hit)){
						if(hit.collider.tag == "Player")
							shootPlayer = true;
					}
				}else
					shootPlayer = true;
				
				if(shootPlayer){
					animator.SetTrigger("Shoot");
					audioSource.Play (); 
					numberOfShootsToPlayer++;
					
					// only if it's 'shootWhenClose' that it will damage player
					
					if(ShootWhenClose && numberOfShootsToPlayer%shootsToReceiveDamage == 0){
						inLevelManager.ReceiveShootCalledFromOutside();
						shootsToReceiveDamage = Random.Range(2, maxRandomShootsToReceiveDamage);
						numberOfShootsToPlayer = 0;
					}
				}
			}
		}
		
		Invoke ("ShootLoop", Random.value*2);
	}
	
	void Update () {
		
		CheckRunAway();
		CheckShootWhenFar();
		
		if(lookAtPlayer)
			transform.LookAt(playerTransform);
		
		// Stationary actions stop here, after the run-away, far-shoot and look-at checks.
		// StartRunningAway changes action to RunForward, so those humans then pass this line.
		if(action == Actions.Sniper || action == Actions.ShootInALoop || action == Actions.Idle || action == Actions.Multiplayer)
			return;
		
		// While paused, the walk and run animations are cleared and the human stays still.
		if((pausedAt == PausedAt.BeginningAndEnd && inLevelManager.IsPaused()) || (pausedAt == PausedAt.Beginning && inLevelManager.IsPaused() && !inLevelManager.CheckEnd())){
			animator.SetBool ("Walk", false);
			animator.SetBool ("Run", false);
			return;
		}
		
		if(timeWhenGameStarted == -1){
			timeWhenGameStarted = Time.time;
			
		}
		
		if(timeWhenGameStarted != -1){
			// Example: with timeToStartMoving at 3, movement begins 3 seconds after the first
			// unpaused frame reaches this point.
			if (timeToStartMoving > Time.time - timeWhenGameStarted ){
				return;
			}
		}
		
		if(ShootWhenClose && Vector3.Distance(transform.position, playerTransform.position) < distanceConsideredClose){
			// Once action becomes ShootInALoop, the early return above keeps this human from
			// moving again.
			action = Actions.ShootInALoop;
			InitializeShootInALoop();
			return;
		}
		
		if(action == Actions.RunForward || action == Actions.WalkForward){
			Vector3 moveToTarget = (targetPosition-transform.position).normalized;
			// Lerp blends the old direction toward the target; a higher Slip turns faster.
			moveDirection = Vector3.Lerp(moveDirection, moveToTarget, Time.deltaTime*Slip);
			state = 2;
		}else{
			// Wandering picks a new target every 3 to 9 seconds and a state of 0 or 1. Without an
			// area, the target is random within ±200 on x and z.
			if(timethink <= 0){
				
				if(areaMov){
					targetPosition = targetPositionInsideAreaMov();
				}else{
					targetPosition = new Vector3(Random.Range(-200, 200), 0, Random.Range(-200, 200));
				}
				
				timethink = Random.Range(3, 10);
				state = Random.Range (0, 2);
			}else{
				timethink -= Time.deltaTime;
			}
		}	
		
		isGrounded = GroundChecking();
		
		// Flattening the target keeps the rotation around the vertical axis only.
		targetPosition.y = transform.position.y;
		
		Quaternion q = Quaternion.LookRotation((targetPosition - transform.position).normalized);
		// Each frame closes a fraction of 5 × deltaTime of the remaining turn.
		transform.rotation = Quaternion.Lerp(transform.rotation, q, Time.deltaTime*5);
		
		switch (state) {
			case 0 :
				animator.SetBool ("Walk", true);
				Vector3 moveToTarget = (targetPosition-transform.position).normalized;
				moveDirection = Vector3.Lerp(moveDirection, moveToTarget, Time.deltaTime*Slip);
				break;
			
			case 1 :
				animator.SetBool ("Walk", false);
				animator.SetBool ("Run", false);
				moveDirection = Vector3.zero;
				break;
			
			case 2 :
				if(action == Actions.RunForward)
					animator.SetBool ("Run", true);
				else if(action == Actions.WalkForward)
					animator.SetBool ("Walk", true);
				moveToTarget = (targetPosition-transform.position).normalized;
				moveDirection = Vector3.Lerp(moveDirection, moveToTarget, Time.deltaTime*Slip);
				break;
		}
		
		
		// The y component is replaced by fallvelocity, so falling is also scaled by Speed,
		// deltaTime and timeScale in Move.
		moveDirection.y = fallvelocity;
		characterController.Move(moveDirection * Speed*Time.deltaTime *  Time.timeScale);
		
		// Within 0.5 units of the target, timethink is cleared so wandering picks a new target on
		// the next frame.
		if((targetPosition - transform.position).magnitude < 0.5f)
			timethink = 0;
		
		if(!isGrounded)
			fallvelocity -= 90 * GravityMult * Time.deltaTime;		
	}
	
	/// <summary>
	/// Returns true if the controller is grounded, or if a ray from the collider's centre hits
	/// within DistanceToGround + 0.1 (0.2 by default); returns false without a collider.
	/// </summary>
	public bool GroundChecking(){

		if(GetComponent<Collider>()){
			if(characterController.isGrounded)
				return true;
			RaycastHit hit;
			if(Physics.Raycast(GetComponent<Collider>().bounds.center, -Vector3.up, out hit, DistanceToGround + 0.1f))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Keeps drawing x/z points inside the area's bounds until one is at least 3 units away. The
	/// point has y 0, so height difference counts toward that distance.
	/// </summary>
	Vector3 targetPositionInsideAreaMov(){
		
		Vector3 targetPosition;
		do{
		targetPosition = new Vector3(
			Random.Range(areaMov.bounds.min.x, areaMov.bounds.max.x),
			0,
			Random.Range(areaMov.bounds.min.z, areaMov.bounds.max.z));
			
		}while((targetPosition - transform.position).magnitude < 3);
		return targetPosition;
	}
	
	public bool IsEnemy(){
		return isEnemy;
	}
	
	/// <summary>
	/// Polled every frame. StartRunningAway sets whenRunAway to None, so each trigger fires at most
	/// once.
	/// </summary>
	public void CheckRunAway(){
		switch (whenRunAway) {
		case WhenRunAway.None:
			return;
		case WhenRunAway.AfterFirstShoot:
			if (inLevelManager.DidPlayerShoot())
				StartRunningAway ();
			break;
		case WhenRunAway.AfterVictory:
			if (inLevelManager.DidPlayerWin())
				StartRunningAway ();
			break;
		case WhenRunAway.AfterEnd:
			if (inLevelManager.CheckEnd())
				StartRunningAway ();
			break;
		case WhenRunAway.AtTheVeryBeginning:
			StartRunningAway ();
			break;
		}
	}
	
	void StartRunningAway(){
		// Resetting first means a missing PlaceToRunAway is logged only once.
		whenRunAway = WhenRunAway.None;
		if(!PlaceToRunAway){
			Debug.LogError("There is no Transform atacched to a human for running away");
			return;
		}
		// A human already running forward keeps its boosted speed; any other action gets 7.
		if(action != Actions.RunForward)	
			Speed = 7;
		animator.SetTrigger ("RunAnyway");
		action = Actions.RunForward;
		targetPosition = new Vector3(PlaceToRunAway.position.x,transform.position.y,PlaceToRunAway.position.z);
		state = -1;
	}
	
	/// <summary>
	/// Invoked once, after a random 0 to 3 seconds, so idle humans do not animate in step.
	/// </summary>
	void RestartIdle(){
		animator.SetTrigger("RestartIdle");
	}
	
	/// <summary>
	/// Requires an AudioSource and an EnemyAttackMecanim on this object; the AudioSource gets the
	/// shoot sound.
	/// </summary>
	void InitializeShootInALoop(){
		animator.SetTrigger("Shoot");
		// Fetched again because Update can call this long after Start.
		audioSource = GetComponent<AudioSource>();
		audioSource.clip = GetComponent<EnemyAttackMecanim>().shootSound;
		audioSource.volume = 0.6f;
		
		// The first ShootLoop runs after 0 to 2 seconds.
		Invoke ("ShootLoop", Random.value*2);
	}
	
	/// <summary>
	/// Shoots and damages the player once, on the frame the player moves from inside to outside
	/// distanceConsideredFar. It also updates playerInRange, which ShootLoop reads.
	/// </summary>
	void CheckShootWhenFar(){
		
		if(!ShootWhenFar)
			return;
		
		bool playerIsInRange = Vector3.Distance (transform.position, playerTransform.position) < distanceConsideredFar;
		if(playerInRange && !playerIsInRange){
			animator.SetTrigger("Shoot");
			audioSource.Play (); 
			inLevelManager.ReceiveShootCalledFromOutside();
		}
		
		playerInRange = playerIsInRange;
	} 

}
