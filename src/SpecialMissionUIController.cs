/*
 * Updates one special-mission tile by comparing Data's count of secret missions passed in the
 * current world with missionNumber. On enable it picks the tile background from SpritePerWorld
 * using the number of unlocked worlds and, if shouldUnlock is set, runs the unlock step. On Start,
 * if shouldComplete is set, it runs the completion animation. Under the first child, child 1 holds
 * the current-mission image and label, and child 3 holds the status image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class SpecialMissionUIController : MonoBehaviour {

    public int missionNumber;
    public bool shouldComplete;
    public bool shouldUnlock;
    public Sprite[] SpritePerWorld;

    IEnumerator UnlockMe()
    {
        // This mission is already passed, for example with 2 passed and missionNumber 1: hide the
        // marker and show the completed sprite.
        if (Data.NumSecretMissionsPassedInCurrentWorld > missionNumber)
        {
            transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            transform.GetChild(0).GetChild(3).GetComponent<Image>().sprite = completedSprite;
        }
        // This is the next mission, for example with 2 passed and missionNumber 2: animate it
        // after one second.
        if (Data.NumSecretMissionsPassedInCurrentWorld == missionNumber)
        {
            yield return new WaitForSeconds(1f);
            GetComponent<Animation>().Play();
        }
    }
    IEnumerator CompleteMe()
    {
        // A count of 0 also takes this path, as well as any count above missionNumber.
        if (Data.NumSecretMissionsPassedInCurrentWorld > missionNumber || Data.NumSecretMissionsPassedInCurrentWorld == 0)
        {
            transform.GetChild(0).GetComponent<Image>().color = Color.white;
            transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            // The icon starts fully transparent; MissionDoneAnim plays half a second later.
            transform.GetChild(0).GetChild(3).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            transform.GetChild(0).GetChild(3).GetComponent<Image>().sprite = completedSprite;
            yield return new WaitForSeconds(.5f);
            GetComponent<Animation>().Play("MissionDoneAnim");
        }
    }
    
    void Start()
    {
        if(shouldComplete)
            StartCoroutine(CompleteMe());
    }

    void OnEnable()
    {
        if (shouldUnlock) StartCoroutine(UnlockMe());
        int mapToGet = Data.GetNumUnlockedWorlds() ;
        // When the top-secret completion is showing and no missions are passed, use the previous
        // world's sprite; for example, 3 unlocked worlds gives index 1 instead of 2. mapToGet must
        // end between 1 and SpritePerWorld.Length.
        if (Data.ShowTopSecretCompleted && Data.NumSecretMissionsPassedInCurrentWorld == 0)
            mapToGet--;
		transform.GetChild(0).GetComponent<Image>().sprite = SpritePerWorld[mapToGet - 1];
    }

    public void SwitchCurrMissionSprite()
    {
        transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>().sprite = nextMissionSprite;
        transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = AutoLocalizingText.GetText("Home.CurrentMission");
        Debug.Log("Switched");
    }
    [SerializeField] Sprite nextMissionSprite;
    [SerializeField] Sprite completedSprite;
}
