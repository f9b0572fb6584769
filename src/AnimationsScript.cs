/*
 * Animates a UI element in one of two ways: it ping-pongs its Image color between the starting
 * color and otherColor, or it slides it left from its starting local position and back again.
 * Awake captures the starting state and applies PlayOnAwake through the Playing property. Update
 * animates only while Playing is true. Play either restarts the timer or puts the starting state
 * back. After PlayForEver, Playing can no longer be turned off.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationsScript : MonoBehaviour {
	private bool playing;
	public bool PlayOnAwake;
	private bool playForEver;

	public enum AnimationType{ColorChange, MoveLeftRight};
	public AnimationType animationType = AnimationType.MoveLeftRight;

	//Color Change
	private Image myImage;
	private Color originalColor;
	public Color otherColor;
	private int changeColorSpeed = 1;


	//Move
	private Vector3 originalPosition;
	private float moveLeftRightSpeed = 0.8f;
	private int moveLeftRightAmount = 20;

	private float firstTime;

	public bool Playing {
		get{ return playing; }
		// Setting the same value returns early, so the timer is not restarted. Once playForEver is
		// set, any assignment, even false, leaves playing true.
		set{
			if (playing == value)
				return;

			if (playForEver) {
				if (playing)
					return;
				else
					playing = true;
			}
			else
				playing = value;

			Play (playing);
		}
	}

	// Use this for initialization
	void Awake () {
		firstTime = Time.time;
		if (animationType == AnimationType.ColorChange) {
			myImage = (Image)GetComponent (typeof(Image));
			originalColor = myImage.color;
		} else if (animationType == AnimationType.MoveLeftRight) {
			originalPosition = transform.localPosition;
		}

		Playing = PlayOnAwake;
	}

	// Update is called once per frame
	void Update () {
		if (!Playing)
			return;

		switch (animationType) {
		case AnimationType.ColorChange:
			// With changeColorSpeed 1, the color fades fully to otherColor in 1 second and back in
			// the next.
			float theLerp = Mathf.PingPong ((Time.time - firstTime) * changeColorSpeed, 1);
			myImage.color = Color.Lerp (originalColor, otherColor, theLerp);
			break;
		case AnimationType.MoveLeftRight:
			// Speed 0.8 times amount 20 gives 16 units per second, bounded to the range 0 to 20.
			// The element reaches 20 units left after 1.25 s and is back at its origin after 2.5
			// s.
			float positionLerp = Mathf.PingPong ((Time.time - firstTime) * moveLeftRightSpeed * moveLeftRightAmount, moveLeftRightAmount);
			transform.localPosition = originalPosition - new Vector3 (positionLerp, 0, 0);
			break;
		}
	}

	void Play(bool play)
	{
		if (play) {
			// Resetting firstTime makes PingPong start again at 0, so playing resumes from the
			// original color or position.
			firstTime = Time.time;		
		} else {
			switch (animationType) {
			case AnimationType.ColorChange:
				myImage.color = originalColor;
				break;
			case AnimationType.MoveLeftRight:
				transform.localPosition = originalPosition;
				break;
			}
		}
	}

	public void PlayForEver()
	{
		playForEver = true;
		Playing = true;
	}
}
