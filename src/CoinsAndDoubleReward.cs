using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the coins reward panel. Watching the rewarded video doubles the coins waiting to be
/// given (Data.CoinsRewardToShow), once per reward: WorldsManager.ShowRewards adds them to the
/// coins when the panel is closed and clears CoinsAlreadyDoubled.
/// </summary>
public class CoinsAndDoubleReward : MonoBehaviour
{
	public Text CoinsRewardText;

	public void AdVideoButton()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			HeyzapManager.Instance.ShowRewardedVideo(HeyzapManager.RewardedVideoReward.DoubleCoinsReward);
		}
		else
		{
			AdVideoWatched();
		}
	}

	public void AdVideoWatched()
	{
		if (Data.CoinsAlreadyDoubled)
		{
			return;
		}

		Data.CoinsRewardToShow *= 2;
		Data.CoinsAlreadyDoubled = true;
		CoinsRewardText.text = "+" + Data.CoinsRewardToShow;
	}
}
