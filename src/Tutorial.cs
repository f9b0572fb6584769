/*
 * Runs a step-by-step tutorial. TutorialNextButton advances tutorialIndex and shows that step's
 * panel, and Update checks the current step's goal each frame while intoTutorial is set. The steps
 * are: rotate the view 80 degrees in total, fire with zoom held at zero, zoom to 80%, zoom back to
 * zero, and hold breath. ShowNiceJob ends a step by swapping its panel for the nice-job panel,
 * stopping the checks and cancelling pending invokes. TutorialTryItButton hides the panels and
 * brings the step's panel back after ten seconds, unless this is the last panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	public GameObject NiceJobPanel;
	public GameObject[] TutorialPanels; 
	/// <summary>
	/// Starts at -1 so the first TutorialNextButton call lands on panel 0 without hiding a previous
	/// panel.
	/// </summary>
	private int tutorialIndex = -1;
	/// <summary>
	/// Cleared by ShowNiceJob, so a goal that is met completes its step only once until the next
	/// step starts.
	/// </summary>
	private bool intoTutorial = false;
	private int timeForTutorials = 10;
	private int mainCameraAnglesRodatedNeeded = 80;
	private InLevelManager inLevelManager;
	private myFPSInputController controller;
	public Transform playerView;
	private Slider zoomSlider;
	/// <summary>
	/// Taken when step 0 completes; step 1 compares the current count against it to detect a shot.
	/// </summary>
	private int initialNumBullets;
	private Quaternion mainCameraPreviousRotation;
	public float mainCameraAnglesRotated = 0;
	public Button HoldBreathButton;
	public Button ShootButton;
	public Image zoomHandleImage;

    void Awake()
    {
        inLevelManager = (InLevelManager)FindObjectOfType(typeof(InLevelManager));
        // Seeds the previous rotation so the first frame of step 0 adds no angle.
        mainCameraPreviousRotation = playerView.localRotation;
        controller = GameObject.FindGameObjectWithTag("Player").GetComponent<myFPSInputController>();
        zoomSlider = controller.ZoomSlider;
        LevelInfo.ActiveLevelExpGained = 0;
        LevelInfo.ActiveLevelMoneyGained = 0;
        // Handle stays at 30% opacity until step 1 is completed, which restores it to full.
        zoomHandleImage.color = new Color(1, 1, 1, 0.3f);
    }

    void Update()
    {
        // The player HUD stays hidden before step 1; TutorialNextButton shows it again from index
        // 1.
        if (tutorialIndex < 1)
            controller.playerCanvas.gameObject.SetActive(false);
        if (intoTutorial)
        {
            switch (tutorialIndex)
            {
                case 0:
                    // shake the control
                    mainCameraAnglesRotated += Quaternion.Angle(mainCameraPreviousRotation, playerView.localRotation);
                    mainCameraPreviousRotation = playerView.localRotation;
                    if (mainCameraAnglesRotated >= mainCameraAnglesRodatedNeeded)
                    {
                        ShowNiceJob();
                        initialNumBullets = inLevelManager.GetRestingBullets();
                    }
                    break;
                case 1:
                    // shoot without zoom
                    controller.SetZoomToZero(false);
                    zoomSlider.value = 0;
                    // Any drop below the captured count counts as a shot.
                    if (inLevelManager.GetRestingBullets() < initialNumBullets)
                    {
                        ShowNiceJob();
                        ShootButton.interactable = false;
                        zoomHandleImage.color = new Color(1, 1, 1, 1);
                    }
                    break;
                case 2:
                    // zoom more
                    HoldBreathButton.interactable = false; 
                    // With a maxValue of 10, a value of 8 or more completes the step.
                    if (zoomSlider.value >= zoomSlider.maxValue * 0.8f)
                        ShowNiceJob();
                    break;
                case 3:
                    // zoom 0
                    if (zoomSlider.value == 0)
                        ShowNiceJob();
                    break;
                case 4:
                    // hold breathe
                    HoldBreathButton.interactable = true;
                    if (controller.IsHoldingBreath())
                        ShowNiceJob();
                    break;
            }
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
        // From index 5 on, breathing and zoom are reset and shooting is enabled again for free
        // play.
        if (tutorialIndex >= 5)
        {
            controller.RestartBreathing();
            controller.SetZoomToZero(false);
            zoomSlider.value = 0;
            ShootButton.interactable = true;
        }
        // Scheduled only at index 5: first after 60 seconds, then every 60. A later ShowNiceJob's
        // CancelInvoke also stops this repeat.
        if (tutorialIndex == 5)
            InvokeRepeating("RechargeBullets", 60, 60);
    }

    public void TutorialTryItButton()
    {
        NiceJobPanel.SetActive(false);
        TutorialPanels[tutorialIndex].SetActive(false);
        // On the last panel, the panel is not brought back.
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
        // Cancels every Invoke on this component, including a pending ShowTutorialAgain.
        CancelInvoke();
    }

    public void TargetHit()
    {
        // A hit counts only at index 5 while breath is held, and completes after a 0.5 second
        // delay.
        if (tutorialIndex == 5 && controller.IsHoldingBreath())
            Invoke("ShowNiceJob", 0.5f);
    }

    private void RechargeBullets()
    {
        // Adds 600 only below 2000: 1999 becomes 2599, while 2000 stays unchanged.
        if (inLevelManager.GetRestingBullets() < 2000)
            inLevelManager.SetRestingBullets(inLevelManager.GetRestingBullets() + 600);
    }
}
