/*
 * Drives this object's legacy Animation component by clip name, keeping track of whether the
 * Levels or Armory window is showing and whether the shop is open. PlayAnimation turns a window
 * code into a clip and updates that state. SwitchShop can only open the shop.
 * ForceFromShopToArmory resets the state to Armory with the shop closed and swaps the shop
 * buttons. Closing the shop also tells BackButtonManager which back button is now active.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationPlayer : MonoBehaviour {

	/// <summary>
	/// 0 means Levels and 1 means Armory; this picks which shop in/out clip plays.
	/// </summary>
	private int currentWindow = 0;
	/// <summary>
	/// True while the shop is open; code 2 in PlayAnimation toggles it.
	/// </summary>
	private bool shop = false;

	public GameObject ButtonShop;
	public GameObject ButtonShopClose;
	public Button ArmoryBackButton;

	public void PlayAnimation(int calledWindow)
	{
		string toPlay = string.Empty;
						
		if(calledWindow == 0) //going from Levels to Armory
		{
			toPlay = "LevelsToArmory";
			currentWindow = 1;
		}
		else if(calledWindow == 1) //going from Armory to Levels
		{
			toPlay = "ArmoryToLevels";
			currentWindow = 0;
		}
		else if(calledWindow == 2) //going in or out of shop menu
		{
			if(shop==false) //going in
			{
				if(currentWindow == 0)
					toPlay = "ShopInLevels";
				else if(currentWindow == 1)
					toPlay = "ShopInArmory";
				shop = true;
			}
			else //going out
			{

				if(currentWindow == 0)
				{
					toPlay = "ShopOutLevels";
                    BackButtonManager.StaticSetBackButton(null);
				}
				else if(currentWindow == 1)
				{
					toPlay = "ShopOutArmory";
                    BackButtonManager.StaticSetBackButton(ArmoryBackButton);
				}
				shop = false;
			}
		}
		else if(calledWindow == 3) //going from Levels to SpecialLevels
		{
			// Codes 3 to 5 play their clips without changing currentWindow or shop.
			toPlay = "SpecialLevelsIn";
		}
		else if(calledWindow == 4) //completing special mission
		{
			toPlay = "SpecialLevelDone";
		}
		else if(calledWindow == 5) //going from SpecialLevels to Levels
		{
			toPlay = "SpecialLevelToLevels";
		}
		GetComponent<Animation>().Play(toPlay);
	}

	/// <summary>
	/// Unlike code 2 of PlayAnimation, this only opens the shop; if the shop is already open,
	/// nothing plays.
	/// </summary>
	public void SwitchShop(int calledWindow)
	{
		string newPlay = string.Empty;
		if(shop==false) //going in
		{
			if(currentWindow == 0)
				newPlay = "ShopInLevels";
			else if(currentWindow == 1)
				newPlay = "ShopInArmory";
			shop = true;
			GetComponent<Animation>().Play(newPlay);
		}
	}

	/// <summary>
	/// Only 0 deactivates; any other value activates.
	/// </summary>
	public void SetActiv(int active)
	{
		if(active==0)
			gameObject.SetActive(false);
		else
			gameObject.SetActive(true);
	}

	public void StartInGameCoins()
	{
		transform.GetChild(0).GetComponent<Animation>().Play();
	}

	public void ForceFromShopToArmory()
	{
        currentWindow = 1;
        shop = false;
        GetComponent<Animation>().Play("ShopOutArmory");
        ButtonShop.SetActive(true);
        ButtonShopClose.SetActive(false);
        
        BackButtonManager.StaticSetBackButton(ArmoryBackButton);
	}
}
