/*
 * Shows the energy points stored in Data and counts down to the next one. CheckEnergyPoints reads
 * the count, updates the text and the slider or BarFiller, and records the wait and the realtime
 * it was read at; Update subtracts elapsed realtime each frame and rereads once the wait reaches
 * zero. FillSlowly animates BarFiller to full, raising the shown count as each point is passed.
 * Static methods schedule and cancel the energy notification.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;

public class EnergyManager : MonoBehaviour {

	private int energyPoints;
	private Slider energySlider;
	public Text energyText;
	public Text waitingTimeText;
	private bool showTime;
	private float timeWhenSceneWasLoaded;
	private float remainingTimeToWaitWhenLoaded;
    public Image BarFiller;

    //Animation
    private bool recoveringAnimation;
    private float recoveringAnimationSpeed;    

    private static int notificationId = 345956;

	void Awake () {
		energySlider = GetComponentInChildren<Slider>();
		if(energySlider != null){
			energySlider.maxValue = Data.maxEnergyPoints;
        }
	}

	void Start(){
		CheckEnergyPoints();
	}

	//Updates every second the time to wait and sets energy points
	float currentRemainingTime=9999f;
	void Update () {
		if(showTime){ 
			// At zero the count is reread; if a point arrived the countdown is set high so the
			// next frame recomputes it, otherwise it rechecks every frame.
			if(currentRemainingTime<=0){
				int prevEnergyPoints = energyPoints;
				CheckEnergyPoints();
				if(prevEnergyPoints!=energyPoints)
					currentRemainingTime = 9999f;
			}else{			
				// Realtime keeps counting while timeScale is 0; a 300 s wait read 120 s ago shows
				// 03:00.
				currentRemainingTime = remainingTimeToWaitWhenLoaded - (Time.realtimeSinceStartup-timeWhenSceneWasLoaded);
				TimeSpan t = TimeSpan.FromSeconds( currentRemainingTime );    
				string answer = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
				waitingTimeText.text = answer;
			}

			showTime = (energyPoints<Data.maxEnergyPoints);
		}else{
			waitingTimeText.text = "FULL";
		}
        
        if (recoveringAnimation)
        {
            BarFiller.fillAmount += Time.deltaTime * recoveringAnimationSpeed;
            // With max 5 and 3 points, fill 0.85 gives int(4.25) = 4 > 3, so the text shows 4.
            if ((int)(BarFiller.fillAmount * Data.maxEnergyPoints) > energyPoints)
            {
                energyPoints++;
                energyText.text = energyPoints.ToString() + "/" + Data.maxEnergyPoints.ToString();
            }

            if (BarFiller.fillAmount >= 1)
            {
                BarFiller.fillAmount = 1;
                recoveringAnimation = false;
            }            
        }
    }
	
	public void CheckEnergyPoints(){
        recoveringAnimation = false;

        energyPoints = Data.CheckEnergyPoints();
        
		if (BarFiller == null) {
			energyText.text = "Energy " + energyPoints;
			energySlider.value = energyPoints;		
		} else {
			energyText.text = energyPoints.ToString() + "/" + Data.maxEnergyPoints.ToString();
			// Mathf.Min keeps the bar at full when the stored count exceeds the maximum.
			BarFiller.fillAmount = Mathf.Min((float)energyPoints / (float)Data.maxEnergyPoints, 1);
		}

		showTime = (energyPoints<Data.maxEnergyPoints);
	
		if(showTime){
			timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
			remainingTimeToWaitWhenLoaded = (float)Data.GetTimeToGetNextEnergyPoint().TotalSeconds;
		}
	}

    public void FillSlowly(int speedDivisor = 4)
    {
        if (energyPoints >= Data.maxEnergyPoints)        
            return;        

        showTime = false;
        recoveringAnimation = true;
        
        // The missing fraction fills in speedDivisor seconds: max 5, 1 point and divisor 4 give
        // 4/20 = 0.2 per second, so the missing 0.8 of the bar takes 4 s.
        recoveringAnimationSpeed = (Data.maxEnergyPoints - energyPoints) / (speedDivisor * (float)Data.maxEnergyPoints);        
    }

	// Schedule/Cancel


    public static void ScheduleEnergyNotification(TimeSpan delay)
    {
        if (!Data.ShowNotifications) return;

        // The fixed notificationId lets CancelEnergyNotification target this notification.
        NotificationParams notification = new NotificationParams
        {
            Id = notificationId,
            Delay = delay,
            Title = AutoLocalizingText.GetText("Notification.Energy.Title"),
            Message = AutoLocalizingText.GetText("Notification.Energy.Body"),
            Ticker = AutoLocalizingText.GetText("Notification.Energy.Body"),
            Sound = false,
            Vibrate = false,
            Light = true,
            SmallIcon = NotificationIcon.Event,
            SmallIconColor = new Color(0.16470589f, 0.99215686f, 0.45490196f),
            LargeIcon = "app_icon"
        };

        NotificationManager.SendCustom(notification);
    }

    public static void CancelEnergyNotification()
    {
        if (!Data.ShowNotifications) return;

        NotificationManager.Cancel(notificationId);
    }

    public static void CancelIOSNotifById(int id)
    {
        CancelIOSNotifById(id.ToString());
    }

    static void CancelIOSNotifById(string id)
    {
    }

    public static void CancelAllIOSNotif()
    {
    }

    void OnApplicationPause(bool isPaused)
	{		
		// Rereads energy on resume, since points may have recovered while the app was paused.
		if(!isPaused)
			CheckEnergyPoints();
	}
}
