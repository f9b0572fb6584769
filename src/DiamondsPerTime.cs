/*
 * Drives a daily diamond reward button. On load and on resume it works out the remaining wait as
 * one day minus the online time since Data.LastDiamondsRewardTime. Update then counts that down
 * with Time.realtimeSinceStartup, showing an HH:MM:SS clock, and enables the button and TakeMe
 * once it reaches zero. Pressing the button grants the diamonds, stamps the time, schedules a
 * reminder one day ahead, restarts the countdown and animates the diamond counter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GaldeDor;
using Assets.SimpleAndroidNotifications;
using System;

public class DiamondsPerTime : MonoBehaviour {
	private static int minutesWaiting = 1440; //1 day
	
	public Text DiamondsCount;
	public Button ErBoton;
	public Text waitingClock;
    public GameObject TakeMe;

	private int DiamondsToGet = 10;

	/// <summary>
	/// The countdown anchor: remaining time is remainingTimeToWaitWhenLoaded minus the real seconds
	/// elapsed since timeWhenSceneWasLoaded.
	/// </summary>
	private float timeWhenSceneWasLoaded;
	private float remainingTimeToWaitWhenLoaded;
	private bool showTime;

	/// <summary>
	/// A fixed id, so CancelDiamondsNotification can target the reminder scheduled here.
	/// </summary>
	private static int notificationId = 629671;

	void Awake () {
		timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
		remainingTimeToWaitWhenLoaded = minutesWaiting * 60 - (float)(GlobalDateTime.GetOnlineDateTime () - Data.LastDiamondsRewardTime).TotalSeconds;

		float remainingTime = remainingTimeToWaitWhenLoaded - (Time.realtimeSinceStartup - timeWhenSceneWasLoaded);
		showTime = (remainingTime > 0);
		
		ErBoton.interactable = !showTime;
        TakeMe.SetActive(!showTime);

		waitingClock.gameObject.SetActive(showTime);
	}

	void Update()
	{
		if(showTime)
		{
			float remainingTime = remainingTimeToWaitWhenLoaded - (Time.realtimeSinceStartup - timeWhenSceneWasLoaded);
			
			showTime = (remainingTime > 0);
			
			if(showTime)
			{
				waitingClock.gameObject.SetActive(true);
				TimeSpan remainingTimeInHMS = TimeSpan.FromSeconds(remainingTime);
				// Only hours, minutes and seconds are formatted, so the Days part of a span of one
				// day or more is not shown.
				string timeToShow = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTimeInHMS.Hours, remainingTimeInHMS.Minutes, remainingTimeInHMS.Seconds);
				waitingClock.text = timeToShow;
			}
			else//se acaba de vencer
			{
				ErBoton.interactable = true;
                TakeMe.SetActive(true);
				waitingClock.gameObject.SetActive(false);
			}
		}
	}

	public void GetDiamondsPressed()
	{
		Data.Diamonds += DiamondsToGet;
		Data.LastDiamondsRewardTime = GlobalDateTime.GetOnlineDateTime ();

		ScheduleDiamondsNotification();

		ErBoton.interactable = false;
        TakeMe.SetActive(false);
        waitingClock.gameObject.SetActive(true);
		
		timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
		remainingTimeToWaitWhenLoaded = minutesWaiting*60;
		showTime = true;

		StartCoroutine(GetDiamondsPressedCoroutine());
	}
	/// <summary>
	/// Counts up from the old total one diamond every 0.2 seconds, so 10 diamonds take about 2
	/// seconds. Data.Diamonds is read on every step.
	/// </summary>
	IEnumerator GetDiamondsPressedCoroutine()
	{
		int diamondsToShow = Data.Diamonds - DiamondsToGet;
		while(diamondsToShow<Data.Diamonds)
		{
			diamondsToShow++;
			DiamondsCount.text = diamondsToShow.ToString();
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public static void ScheduleDiamondsNotification()
	{
		if(Data.ShowNotifications == false)
		{
			return;
		}
		
		NotificationParams Params = new NotificationParams 
		{
			Id = notificationId,
			Delay = TimeSpan.FromMinutes(minutesWaiting),
			Title = AutoLocalizingText.GetText("Notification.Diamonds.Title"),
			Message = AutoLocalizingText.GetText("Notification.Diamonds.Body"),
			Ticker = AutoLocalizingText.GetText("Notification.Diamonds.Body"),
			Sound = false,
			Vibrate = false,
			Light = true,
			SmallIcon = NotificationIcon.Diamond,
			SmallIconColor = new Color(0, 0.7921569f, 0.854902f),
			LargeIcon = "app_icon"
		};
		
		NotificationManager.SendCustom (Params);
	}
	public static void CancelDiamondsNotification()
	{
		if(Data.ShowNotifications == false)
		{
			return;
		}
		
		NotificationManager.Cancel (notificationId);
	}

    /// <summary>
    /// On resume, recompute the wait from online time and re-anchor it, so the countdown includes
    /// the time the app spent paused.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if(!isPaused)
        {
            timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
            remainingTimeToWaitWhenLoaded = minutesWaiting * 60 - (float)(GlobalDateTime.GetOnlineDateTime() - Data.LastDiamondsRewardTime).TotalSeconds;
        }
    }
}
