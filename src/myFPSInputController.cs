/*
 * Turns touch and button input into first-person sniper control. Update shows the player canvas
 * only while the first-person camera is enabled. Unless ControlEverythingFromOutside has been
 * called, it then advances a three-state hold-breath cycle, keeps zoom at zero during reloads,
 * feeds the TouchScreenVal drag to FPSController aiming and to weapon tilt, and fires automatic
 * guns while the shoot button is held. ShootButton spends ammunition through InLevelManager or
 * SpecialLevelManager and refreshes the ammunition display. Awake must find an InLevelManager in
 * the scene, because most methods use it.
 */
using UnityEngine;
using UnityEngine.UI;

public class myFPSInputController : MonoBehaviour {

	/// <summary>
	/// Seconds the breath can be held; Awake replaces this from saved character data.
	/// </summary>
	int holdBreathTime = 3;
	/// <summary>
	/// Seconds of recovery before the breath can be held again.
	/// </summary>
	int waitingTimeAfterHoldBreath = 4;
	/// <summary>
	/// Seconds spent in the current breath state; reset on each change of state.
	/// </summary>
	float timePassed = 0;
	enum HoldBreathState {Nothing, HoldingBreath, Waiting}
	HoldBreathState holdBreathState = HoldBreathState.Nothing;
	GunHanddle gunHanddle = null;
	FPSController FPSmotor = null;

	public Slider ZoomSlider;
	public Camera normalCamera;
	public ButtonPressedState shootButton;
	public Slider BreathBar;
	private Image breathBarFillImage;
	public Image BreathFillAmount;
	public Canvas playerCanvas;
	TouchScreenVal touchAim;
	/// <summary>
	/// Converts touch drag into aim input for FPSController.Aim.
	/// </summary>
	public float TouchSensMult = 0.05f;

	private InLevelManager _inLevelManager;
	private SpecialLevelManager _specialLevelManager;
	bool reloading = false;
	/// <summary>
	/// Fraction of the screen width, from the left edge, that accepts aim drags.
	/// </summary>
	const float SCREEN_AIM_WIDTH_PERCENTAGE = 0.8f;
	bool firstShot = true;

	public Text weaponName;
	public Text numBulletsText;
	public GameObject soundWarning;
	/// <summary>
	/// Stays -1 until a shot is fired; the distance checker also returns -1 when its ray hits
	/// nothing.
	/// </summary>
	int lastShootDistance = -1;

	/// <summary>
	/// Maximum local tilt, in degrees, of the weapon about its x and y axes.
	/// </summary>
	Vector3 rotationLimit = new Vector3(15, 40, 0);

	public PopUp enemyAliveWarning;

	PlayerObserved multiplayerScript = null; //For the PlayerObserved Script
	int extraBullets = 0;
	bool controlEverythingFromOutside = false;
	/// <summary>
	/// Decremented on each shot and shown as the count in multiplayer, where any value above 999
	/// displays the infinite word.
	/// </summary>
	int infiniteBullets = 6666;
	
	public Text bulletsInfoText;
	public Image bulletsInfoFiller;
	private WeaponsDatabase.WeaponType weaponType;
	public Image PlayerBloodImage;

	public AudioClip HoldBreathClip;
	public AudioClip AfterHoldBreathClip;
	private float HoldBreathVolume = 1.0f;
	private float AfterHoldBreathVolume = 0.3f;
	AudioSource canvasAudioSource;

	public RectTransform WindArrowImage;

	public InLevelManager inLevelManager {
		get {
			return _inLevelManager;
		}
	}

	public SpecialLevelManager specialLevelManager {
		get {
			return _specialLevelManager;
		}
	}

	public int LastShootDistance {
		get {
			return lastShootDistance;
		}
	}
	
	public int ExtraBullets {
		set {
			extraBullets = value;
		}
	}
	
	public WeaponsDatabase.WeaponType WeaponType {
		set {
			weaponType = value;
		}
	}
	
	void Awake() {
		holdBreathTime = Data.GetCharacterSaveData().BreathSeconds;
		FPSmotor = GetComponent<FPSController>();
		gunHanddle = GetComponent<GunHanddle>();
		// Expects a "Fill Area" child holding the fill Image, whose colour marks the breath state.
		if(BreathBar) breathBarFillImage = BreathBar.GetComponent<RectTransform>().Find("Fill Area").GetComponentInChildren<Image>();
		_inLevelManager = (InLevelManager)FindObjectOfType(typeof(InLevelManager));
		// SpecialLevelManager is looked up on the same object as InLevelManager.
		_specialLevelManager = _inLevelManager.GetComponent<SpecialLevelManager>();
		_inLevelManager.SetPlayerCanvas(playerCanvas.gameObject);
		gunHanddle.SetZoomSlider(ZoomSlider);
		canvasAudioSource = playerCanvas.GetComponent<AudioSource>();
	}

	void Start (){
		Application.targetFrameRate = 60;

		//////// Declare touch areas ////////
		Rect touchInputArea = new Rect(0, 0, Screen.width * SCREEN_AIM_WIDTH_PERCENTAGE, Screen.height);
		// Only the left 80% of the screen takes aim drags.
		touchAim = new TouchScreenVal(touchInputArea, TouchPosition.MiddleRight);
		//////// Declare touch areas ////////
		if(WindArrowImage != null){
			// The wind arrow panel is shown only when there is wind.
			WindArrowImage.parent.gameObject.SetActive(AS_SniperKit.Environment.WindSpeed != Vector2.zero);
			if(WindArrowImage.parent.gameObject.activeSelf){
				WindArrowImage.parent.gameObject.SetActive(true);
				// Vector2.Angle is unsigned, so it is negated for upward wind: wind (0,2) gives
				// 90, which becomes -90.
				WindArrowImage.localEulerAngles = new Vector3(0, 0, Vector2.Angle(new Vector2(-1, 0), AS_SniperKit.Environment.WindSpeed));

				if(AS_SniperKit.Environment.WindSpeed.y > 0) WindArrowImage.localEulerAngles *= -1;

				// The magnitude is floored, so wind (3,4) shows "5 m/s".
				WindArrowImage.parent.GetComponentInChildren<Text>().text = Mathf.FloorToInt(AS_SniperKit.Environment.WindSpeed.magnitude) + " m/s";
			}
		}




	}

	// Update is called once per frame
	void Update() {

		// Runs before the external-control check, so the canvas follows the camera in every case.
		playerCanvas.enabled = normalCamera.enabled;

		if(controlEverythingFromOutside)return;
		
		switch(holdBreathState){
			case HoldBreathState.Nothing:
				// Holdbreath receives 0 only while the breath is held, and 1 in both other states.
				FPSmotor.Holdbreath(1);
			break;//////////////////////////////////////////////////
			case HoldBreathState.HoldingBreath:
				FPSmotor.Holdbreath(0);
				timePassed += Time.deltaTime;

				// With a 3-second hold, after 1.5 s the fill image shows (3-1.5)/3 = 0.5.
				if(BreathBar) BreathBar.value = timePassed;
				else BreathFillAmount.fillAmount = (holdBreathTime - timePassed) / holdBreathTime;

				// Holding past the limit forces the red recovery phase, in which the bar starts
				// full and drains.
				if(timePassed > holdBreathTime){
					holdBreathState = HoldBreathState.Waiting;
					timePassed = 0;

					if(BreathBar)
					{
						BreathBar.maxValue = waitingTimeAfterHoldBreath;
						BreathBar.value = BreathBar.maxValue;
						breathBarFillImage.color = Color.red;
					}
					else
					{
						BreathFillAmount.fillAmount = 1;
						BreathFillAmount.color = new Color(1, .3f, .3f);
					}

					// The recovery sound plays only while the breath interface is visible and the
					// first-person camera is enabled.
					if(gunHanddle.breathInterface.activeInHierarchy && normalCamera.enabled){
						canvasAudioSource.PlayOneShot(AfterHoldBreathClip, AfterHoldBreathVolume);
					}
				}
			break;//////////////////////////////////////////////////
			case HoldBreathState.Waiting:
				FPSmotor.Holdbreath(1);
				timePassed += Time.deltaTime;
				
				if(BreathBar) BreathBar.value = waitingTimeAfterHoldBreath - timePassed;
				else BreathFillAmount.fillAmount = (waitingTimeAfterHoldBreath - timePassed) / waitingTimeAfterHoldBreath;

				// After 4 s of waiting, for example, the state returns to Nothing and the bar
				// resets.
				if(timePassed > waitingTimeAfterHoldBreath) RestartBreathing();
			break;//////////////////////////////////////////////////
		}

		fixedReloadingZoom();

		// Read every frame; paused frames send zero aim and skip weapon tilt and automatic fire.
		Vector2 deltaMovement = touchAim.OnDragDirection(true);

		if(_inLevelManager && _inLevelManager.IsPaused()){
			FPSmotor.Aim(new Vector2());
			return;
		}

		// The vertical drag is inverted before scaling.
		FPSmotor.Aim(new Vector2(deltaMovement.x, -deltaMovement.y) * TouchSensMult);

		WeaponMovement(deltaMovement);

		// Automatic guns fire on every frame the button is held, by passing true to bypass the
		// button-only rule in ShootButton.
		if(gunHanddle.CurrentGunIsAuto() && shootButton.IsPressed()) ShootButton(true);
	}

	public void RestartBreathing(){
		holdBreathState = HoldBreathState.Nothing;
		timePassed = 0;
		
		if(BreathBar) BreathBar.value = 0;
		else {
			BreathFillAmount.fillAmount = 1;
			BreathFillAmount.color = Color.white;
		}
	}

	void OnGUI() {
		if(_inLevelManager && _inLevelManager.IsPaused()){
			return;
		}

		if(normalCamera.enabled){
			touchAim.Draw();
		}
	}

	public void OnZoomSliderValueChanged() {
		// Slider changes are ignored during a reload; fixedReloadingZoom reapplies the slider
		// value once the reload ends.
		if(reloading) return;
		gunHanddle.MySliderZoom(ZoomSlider.value);
	}

	public void SwitchWeaponButton(){
		gunHanddle.SwitchGun();
	}

	public void SetZoomToZero(bool sliderToo = false){
		if(sliderToo) ZoomSlider.value = 0;
		gunHanddle.MySliderZoom(0);
	}

	public Camera GetNormalCamera(){
		return normalCamera;
	}

	//Every frame, check the state of the weapon (which could have change the fisrt person zoom)
	void fixedReloadingZoom() {
		if(!gunHanddle.CurrentGun) return;
		
		// Zoom is forced to zero on every reloading frame without moving the slider, so the chosen
		// zoom can be restored afterwards.
		if(gunHanddle.CurrentGun.isReloading()) {
			SetZoomToZero();
			reloading = true;
		}
		else if(reloading && !_inLevelManager.IsPaused()) {
			reloading = false;
			OnZoomSliderValueChanged();
		}
		
		// Clears any camera roll, keeping only pitch and yaw.
		Vector3 eulers = normalCamera.transform.eulerAngles;
		normalCamera.transform.eulerAngles = new Vector3(eulers.x, eulers.y, 0);
	}		

	public void ShootButton(bool calledFromThisScript = false){
		// The UI button fires only non-automatic guns; automatic ones fire from Update.
		if(!gunHanddle.CurrentGunIsAuto() || calledFromThisScript){
			if(_inLevelManager.NoBullets())return;
			bool canIshoot = gunHanddle.Shoot();
			if(canIshoot){
				// The first shot alerts InLevelManager unless a suppressor is fitted; the warning
				// appears 0.3 s later only if FirstShot returns true.
				if(firstShot && !gunHanddle.SoundSuppressor()){ //Only if not suppressed
					bool soundWarningWorks = _inLevelManager.FirstShot();
					if(soundWarningWorks) {
						Invoke("ActiveSoundWarning", 0.3f);
					}
				}
				firstShot = false;

				// Records the distance to whatever the zoom distance checker's ray hits at the
				// moment of firing.
				lastShootDistance = gunHanddle.zoomDistanceChecker.CalculateShootDistance();

				infiniteBullets --;
				if(infiniteBullets == 6666){
					infiniteBullets += 6666;
				}

				if(multiplayerScript){
					multiplayerScript.Shoot();
					UpdateBulletsInShootButton(infiniteBullets);
				}
				if(extraBullets > 0) extraBullets--;
				// Normal levels show the real remaining bullets; special levels show
				// infiniteBullets.
				if(!_specialLevelManager.isSpecialLevel){
					_inLevelManager.SpendBullet();
					UpdateBulletsInShootButton(_inLevelManager.GetRestingBullets());
				}else{
					_specialLevelManager.SpendBullet();
					UpdateBulletsInShootButton(infiniteBullets);
				}
			}
		}
	}

	void ActiveSoundWarning(){
		soundWarning.SetActive(true);
	}

	public void HoldBreathButton(){
		if(holdBreathState == HoldBreathState.Nothing && ZoomSlider.value != 0){
			holdBreathState = HoldBreathState.HoldingBreath;

			if(BreathBar)
			{
				BreathBar.maxValue = holdBreathTime;
				breathBarFillImage.color = Color.green;
			}
			else
			{
				BreathFillAmount.color = new Color(.3f,1,.3f);
			}
			canvasAudioSource.PlayOneShot(HoldBreathClip, HoldBreathVolume);
		}
	}
	
	public bool IsHoldingBreath(){
		return holdBreathState == HoldBreathState.HoldingBreath;
	}

	public void SetMultiplayerScript(PlayerObserved script){
		multiplayerScript = script;
	}
	
	public bool IsMultiplayer(){
		return multiplayerScript != null;
	}

	public void TargetHitButNoDead(){
		enemyAliveWarning.PopItUp ();
	}

	public bool DidIShoot(){
		return !firstShot;
	}

	void WeaponMovement(Vector2 deltaMovement){
		if(!gunHanddle.CurrentGun) return;

		// Scales the raw drag before it is used as degrees of rotation.
		deltaMovement *= 0.04f;
	
		// Pivot is moved slightly right, down and forward in the gun's axes, scaled by its world
		// scale.
		Vector3 pos = gunHanddle.CurrentGun.transform.position +  
					  gunHanddle.CurrentGun.transform.right * 0.04f * gunHanddle.CurrentGun.transform.lossyScale.x +
					  -gunHanddle.CurrentGun.transform.up * 0.04f * gunHanddle.CurrentGun.transform.lossyScale.y +
					  gunHanddle.CurrentGun.transform.forward * 0.08f * gunHanddle.CurrentGun.transform.lossyScale.z; //Move the pivot point a bit to the right and to the back


		Vector3 localWeaponRotation = gunHanddle.CurrentGun.transform.localEulerAngles;
		
		// Maps angles from 0..360 to -180..180, so 350 becomes -10 and the limit test works on
		// both sides.
		if(localWeaponRotation.x > 180) localWeaponRotation.x -= 360;
		if(localWeaponRotation.y > 180) localWeaponRotation.y -= 360;
		if(localWeaponRotation.z > 180) localWeaponRotation.z -= 360;
		
		// Each axis turns only while its tilt is inside the limit, with pitch turning at twice the
		// rate of yaw.
		if(Mathf.Abs(localWeaponRotation.x) < rotationLimit.x) gunHanddle.CurrentGun.transform.RotateAround(pos, gunHanddle.CurrentGun.transform.right, -deltaMovement.y * 2);
		if(Mathf.Abs(localWeaponRotation.y) < rotationLimit.y) gunHanddle.CurrentGun.transform.RotateAround(pos, gunHanddle.CurrentGun.transform.up, deltaMovement.x);
	}

	public void UpdateBulletsInShootButton(int numBullets){
		// Multiplayer and special levels always display infiniteBullets and drop any extra
		// bullets.
		if(multiplayerScript || _specialLevelManager.isSpecialLevel){ //Multiplayer
			numBullets = infiniteBullets;
			extraBullets = 0;
		}

		if(bulletsInfoText) {
			if(firstShot) bulletsInfoFiller.fillAmount = 1;
			// Magazine-style guns show the remaining fraction: 15 of 30 gives 0.5.
			if(weaponType == WeaponsDatabase.WeaponType.MachineGun || weaponType == WeaponsDatabase.WeaponType.Semi)
				bulletsInfoFiller.fillAmount = (float)numBullets / (float)inLevelManager.GetInitialRealMaxBullets();
			else if(weaponType == WeaponsDatabase.WeaponType.Sniper){
				// A sniper empties the bar after any shot, and a shotgun alternates between 0.5
				// and 0 on each call.
				if(!firstShot) bulletsInfoFiller.fillAmount = 0;
			}else if(weaponType == WeaponsDatabase.WeaponType.ShotGun){
				if(!firstShot) bulletsInfoFiller.fillAmount = bulletsInfoFiller.fillAmount == 0.5f? 0: 0.5f;
			}

			if(numBullets == 0) bulletsInfoFiller.fillAmount = 0;

			// Special levels update the bar but leave the text unchanged.
			if(_specialLevelManager.isSpecialLevel) return;

			bulletsInfoText.text = string.Format("{0}/{1}",numBullets, inLevelManager.maxBullets);
			// Counts above 999 are shown as the infinite word instead of a number.
			if(numBullets > 999){
				bulletsInfoText.text = "  " + AutoLocalizingText.GetText("Word.Infinite");
			}
		}
	}

	public void ControlEverythingFromOutside(){
		controlEverythingFromOutside = true;
	}

	public bool CanIReload(){
		return inLevelManager.GetRestingBullets() > 0;
	}

	public void PauseButton(){
		inLevelManager.ShowPauseMenu();
	}
}
