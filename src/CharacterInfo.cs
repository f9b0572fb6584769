using UnityEngine;
using System;

/// <summary>
/// The player's skills sold in the shop: seconds of held breath, hits taken before dying and
/// bullets lightness. It sits on the shop object beside ShopInterfaceScript, which charges the
/// cost before calling the Up methods; these only raise the skill, save it and refresh the shop.
/// </summary>
public class CharacterInfo : MonoBehaviour
{
	[Serializable]
	public class CharacterSaveData
	{
		public int BreathSeconds = 3;
		public int Health = 2;
		public int BulletsLightness = 0;
	}

	public int MaxBreathSeconds = 8;
	public int MaxHealth = 6;
	public int MaxBulletsLightness = 5;

	/// <summary>
	/// Diamonds per step: the next step costs this times the steps bought so far plus one, counted
	/// from the CharacterSaveData defaults.
	/// </summary>
	private int breathUpStepCost = 10;
	private int healthUpStepCost = 20;
	private int bulletsLightnessUpStepCost = 25;

	/// <summary>
	/// Read from Data every time, so it is still the saved copy after Data.RewriteData.
	/// </summary>
	public CharacterSaveData characterSaveData
	{
		get
		{
			return Data.GetCharacterSaveData();
		}
	}

	public WeaponsDatabase.Cost GetBreathUpCost()
	{
		return GetSkillUpCost(characterSaveData.BreathSeconds - 3, characterSaveData.BreathSeconds >= MaxBreathSeconds, breathUpStepCost);
	}

	public WeaponsDatabase.Cost GetHealthUpCost()
	{
		return GetSkillUpCost(characterSaveData.Health - 2, characterSaveData.Health >= MaxHealth, healthUpStepCost);
	}

	public WeaponsDatabase.Cost GetBulletsLightnessUpCost()
	{
		return GetSkillUpCost(characterSaveData.BulletsLightness, characterSaveData.BulletsLightness >= MaxBulletsLightness, bulletsLightnessUpStepCost);
	}

	/// <summary>
	/// For example breath at 5 seconds has 2 steps bought, so the next costs 3 * 10 = 30 diamonds.
	/// </summary>
	private WeaponsDatabase.Cost GetSkillUpCost(int stepsBought, bool atMax, int stepCost)
	{
		WeaponsDatabase.Cost cost = new WeaponsDatabase.Cost();
		cost.diamondsCost = (stepsBought + 1) * stepCost;
		cost.alreadyMaxLevel = atMax;
		return cost;
	}

	public void BreathUp()
	{
		CharacterSaveData character = characterSaveData;
		character.BreathSeconds = Mathf.Min(character.BreathSeconds + 1, MaxBreathSeconds);
		SaveAndRefreshShop(character);
	}

	public void HealthUp()
	{
		CharacterSaveData character = characterSaveData;
		character.Health = Mathf.Min(character.Health + 1, MaxHealth);
		SaveAndRefreshShop(character);
	}

	public void BulletsLightnessUp()
	{
		CharacterSaveData character = characterSaveData;
		character.BulletsLightness = Mathf.Min(character.BulletsLightness + 1, MaxBulletsLightness);
		SaveAndRefreshShop(character);
	}

	private void SaveAndRefreshShop(CharacterSaveData character)
	{
		Data.SetCharacterSaveData(character);
		GetComponent<ShopInterfaceScript>().FillCharacterInterface();
	}
}
