using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Counts RewardText up from +0 to +amount at amount / speedDivisor per second, so it takes
/// speedDivisor seconds (e.g. 300 with divisor 3 climbs 100 a second), the same pace as
/// WorldsManager's counters. The count runs on the text's object, as this panel may already be
/// closed; a text that is not shown gets the final value at once.
/// </summary>
public class RewardsAnimation : MonoBehaviour
{
	public Text RewardText;

	public void Animate(int amount, int speedDivisor)
	{
		if (!RewardText.gameObject.activeInHierarchy)
		{
			RewardText.text = "+" + amount;
			return;
		}
		RewardText.StopAllCoroutines();
		RewardText.StartCoroutine(CountUp(amount, (float)amount / speedDivisor));
	}

	IEnumerator CountUp(int amount, float speed)
	{
		float shown = 0f;
		RewardText.text = "+0";
		while (shown < amount)
		{
			yield return null;
			shown += Time.deltaTime * speed;
			if (shown > amount)
			{
				shown = amount;
			}
			RewardText.text = "+" + (int)shown;
		}
	}
}
