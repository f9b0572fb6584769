using UnityEngine;

/// <summary>
/// While animate is set the level button pulses PulsesPerSecond times a second, its scale going
/// from the original up to (1 + PulseSize) times it and back. Cleared, the button returns to its
/// original scale.
/// </summary>
public class LevelButtonAnimation : MonoBehaviour
{
	public bool animate;
	public float PulseSize = 0.15f;
	public float PulsesPerSecond = 1f;

	private Vector3 originalScale;
	private float pulseTime;

	void Awake()
	{
		originalScale = transform.localScale;
	}

	void Update()
	{
		if (animate)
		{
			pulseTime += Time.deltaTime;
			float pulse = Mathf.Abs(Mathf.Sin(pulseTime * PulsesPerSecond * Mathf.PI));
			transform.localScale = originalScale * (1f + PulseSize * pulse);
		}
		else
		{
			pulseTime = 0f;
			transform.localScale = originalScale;
		}
	}
}
