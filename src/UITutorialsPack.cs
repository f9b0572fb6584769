using UnityEngine;

/// <summary>
/// The menu's tutorial hints. Armory is the armory panel; WorldsManager reads its anchored x to
/// tell whether it is on screen (below 100) or slid away. Starting a mission hides the hint that
/// points at the button that starts it. The farm hint shows once, when the map opens with world 1
/// done; from then on the farm missions and the top secret ones can show.
/// </summary>
public class UITutorialsPack : MonoBehaviour
{
	public RectTransform Armory;
	public GameObject StartMissionHint;
	public GameObject StartTopSecretMissionHint;
	public GameObject FarmMissionHint;

	void Awake()
	{
		if (Data.GetIfWorldHasBeenFullyCompleted(1) && !Data.FarmTutorialShown)
		{
			FarmMissionHint.SetActive(true);
			Data.FarmTutorialShown = true;
		}
	}

	public void StartMission()
	{
		if (StartMissionHint)
		{
			StartMissionHint.SetActive(false);
		}
	}

	public void StartTopSecretMission()
	{
		if (StartTopSecretMissionHint)
		{
			StartTopSecretMissionHint.SetActive(false);
		}
	}
}
