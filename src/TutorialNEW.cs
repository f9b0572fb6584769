/*
 * Runs a four-step tutorial: rotate the view 70 degrees, zoom to 80%, press and release
 * hold-breath, then shoot while holding breath and zoomed. StartButton opens step 0 after a delay.
 * TutorialNextButton advances the index, and Update checks the current step while intoTutorial is
 * set. ShowNiceJob ends a step and cancels pending invokes, and TutorialTryItButton brings the
 * panel back after ten seconds. When FlurryManager tracks tutorial part 01, each completed step
 * and the final outcome are reported through NextTutorialStep. While the action camera is enabled,
 * a hand hint shows until the first single touch begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialNEW : MonoBehaviour
{
	public GameObject NiceJobPanel;
	public GameObject[] TutorialPanels; 
	private int tutorialIndex = -1;
	private bool intoTutorial = false;
	private int timeForTutorials = 10;
	private int mainCameraAnglesRodatedNeeded = 70;
	private InLevelManager inLevelManager;
	private myFPSInputController controller;
	public Transform playerView;
	private Slider zoomSlider;
	private int initialNumBullets;
	private Quaternion mainCameraPreviousRotation;
	public float mainCameraAnglesRotated = 0;
	public Button HoldBreathButton;
	public Button ShootButton;
	public Image zoomHandleImage;
	/// <summary>
	/// Latches once a breath hold is seen in step 2, so that releasing the hold completes the step.
	/// </summary>
	private bool playerHoldBreath = false;
	public Button HomeButton;
	public GameObject HandSlide;
	public GameObject HandZoom;
	private Camera actionCam;
	/// <summary>
	/// Set on the first single-touch begin, after which the hand hint is not shown again.
	/// </summary>
	private bool slideHandAlreadyShown = false;
		
	public GameObject arrowForBreathButton;
	public GameObject arrowForShootButton;
	
	/// <summary>
	/// Set only when Flurry tracks tutorial part 01; it gates every report made from Update.
	/// </summary>
	private bool intoTutorial01 = false;
	/// <summary>
	/// Counts Shoot clicks for the final report; -1 marks that the report was sent.
	/// </summary>
	private int BulletsUsed = 0;

	void Awake()
    {
		if(FlurryManager.Instance.IsThisTutorialBeeingTracked(FlurryManager.Tutorials.TutorialPart01))
		{
            FlurryManager.Instance.NextTutorialStep(1);
			intoTutorial01 = true;
			ShootButton.onClick.AddListener(() => { BulletsUsed++; });
		}
		
        inLevelManager = (InLevelManager)FindObjectOfType(typeof(InLevelManager));
        mainCameraPreviousRotation = playerView.localRotation;
        controller = GameObject.FindGameObjectWithTag("Player").GetComponent<myFPSInputController>();
        zoomSlider = controller.ZoomSlider;
		// Both buttons start disabled, and steps 2 and 3 enable them.
		ShootButton.interactable = false;
		HoldBreathButton.interactable = false;
		// Home is usable only when world 1 has more than one unlocked level.
		HomeButton.interactable = Data.GetNumUnlockedLevelsInWorld(1) > 1;
		actionCam = ((AS_ActionCamera)FindObjectOfType(typeof(AS_ActionCamera))).GetComponent<Camera>();
    }

    void Update()
    {
        if (tutorialIndex < 1)
            controller.playerCanvas.gameObject.SetActive(false);
        if (intoTutorial)
        {
			// The hint is shown only while the action camera is enabled and is hidden otherwise.
			if(actionCam.enabled)
			{
				if(!slideHandAlreadyShown)
				{
					HandSlide.SetActive(true);
					if(Input.touchCount == 1)
					{
						if(Input.GetTouch(0).phase == TouchPhase.Began && HandSlide.activeSelf)
						{
							HandSlide.SetActive(false);
							slideHandAlreadyShown = true;
						}
					}
				}
			}
			else
			{
				HandSlide.SetActive(false);
			}
            switch (tutorialIndex)
            {
                case 0:
                    // shake the control
                    mainCameraAnglesRotated += Quaternion.Angle(mainCameraPreviousRotation, playerView.localRotation);
                    mainCameraPreviousRotation = playerView.localRotation;
                    if (mainCameraAnglesRotated >= mainCameraAnglesRodatedNeeded)
                    {
						// Reports only if the nice-job panel is not already showing.
						if(!NiceJobPanel.activeSelf && intoTutorial01)
						{
							FlurryManager.Instance.NextTutorialStep(1);
						}
						
                        ShowNiceJob();
                        initialNumBullets = inLevelManager.GetRestingBullets();
                    }
                    break;
                case 1:
					// zoom more
                    if (zoomSlider.value >= zoomSlider.maxValue * 0.8f)
                    {
						if(!NiceJobPanel.activeSelf && intoTutorial01)
						{
							FlurryManager.Instance.NextTutorialStep(1);
						}
						
                        ShowNiceJob();
                        // The slider is locked after the zoom goal, and TutorialNextButton unlocks
                        // it again from index 3.
                        controller.ZoomSlider.interactable = false;
                    }
                    break;
                case 2:
                    // hold breathe
                    HoldBreathButton.interactable = true;
					// The arrow points at the breath button until a hold is seen.
					arrowForBreathButton.SetActive(!playerHoldBreath);
					if(!playerHoldBreath && controller.IsHoldingBreath())
					{
						playerHoldBreath = true;
					}
					// Completes on release, so a full press-and-release cycle is needed.
					if(playerHoldBreath && !controller.IsHoldingBreath())
					{
						if(!NiceJobPanel.activeSelf && intoTutorial01)
						{
							FlurryManager.Instance.NextTutorialStep(1);
						}
						
						ShowNiceJob();
					}						
                    break;
                case 3:
					// Shoot is enabled only while breath is held and zoom is above zero; holding
					// breath at zero zoom leaves it disabled, with the arrow on the breath button.
					ShootButton.interactable = controller.IsHoldingBreath() && controller.ZoomSlider.value > 0;
					
					arrowForBreathButton.SetActive(!ShootButton.interactable);
					arrowForShootButton.SetActive(ShootButton.interactable);
					
					if(intoTutorial01){
						// Once CheckEnd is true, this sends 1 if exactly one shot was clicked and
						// 0 otherwise, then sends 1. Setting -1 stops a repeat, because this step
						// never calls ShowNiceJob and so keeps polling.
						if(BulletsUsed != -1 && inLevelManager.CheckEnd()){
							FlurryManager.Instance.NextTutorialStep(BulletsUsed == 1 ? 1 : 0);
							FlurryManager.Instance.NextTutorialStep(1);

							BulletsUsed = -1;
						}
					}
					break;
            }
        }
    }
	
	public void StartButton()
    {
		// Waits two seconds before the first panel opens.
		Invoke("TutorialNextButton", 2.0f);
		if(FlurryManager.Instance.IsThisTutorialBeeingTracked(FlurryManager.Tutorials.TutorialPart01))
		{
			FlurryManager.Instance.NextTutorialStep(1);
		}
	}

    // tutorial button
    public void TutorialNextButton()
    {
        if (tutorialIndex >= 0)
        {
            NiceJobPanel.SetActive(false);
            TutorialPanels[tutorialIndex].SetActive(false);
        }
        intoTutorial = true;
        tutorialIndex++;
        TutorialPanels[tutorialIndex].SetActive(true);
        if (tutorialIndex >= 1)
            controller.playerCanvas.gameObject.SetActive(true);
        // From index 3, breathing and zoom reset; Update's step 3 then controls
        // ShootButton.interactable each frame.
        if (tutorialIndex >= 3)
        {
            controller.RestartBreathing();
            controller.SetZoomToZero(false);
            zoomSlider.value = 0;
            ShootButton.interactable = true;
            controller.ZoomSlider.interactable = true;
        }
        // At index 3 only, bullets start recharging every 60 seconds after the first 60.
        if (tutorialIndex == 3)        
            InvokeRepeating("RechargeBullets", 60, 60);
    }

    public void TutorialTryItButton()
    {
        NiceJobPanel.SetActive(false);
        TutorialPanels[tutorialIndex].SetActive(false);
        if (tutorialIndex != TutorialPanels.Length - 1)
            Invoke("ShowTutorialAgain", timeForTutorials);
    }

    private void ShowTutorialAgain()
    {
        TutorialPanels[tutorialIndex].SetActive(true);
    }

    private void ShowNiceJob()
    {
        TutorialPanels[tutorialIndex].SetActive(false);
        NiceJobPanel.SetActive(true);
        intoTutorial = false;
        CancelInvoke();
    }

    public void TargetHit()
    {
        // A hit completes a step only at index 5 while breath is held, after a 0.5 second delay.
        if (tutorialIndex == 5 && controller.IsHoldingBreath())
            Invoke("ShowNiceJob", 0.5f);
    }

    private void RechargeBullets()
    {
        // Adds 600 only while the count is below 2000.
        if (inLevelManager.GetRestingBullets() < 2000)
            inLevelManager.SetRestingBullets(inLevelManager.GetRestingBullets() + 600);
    }
	
	public void ExitButton()
	{
	}
}
