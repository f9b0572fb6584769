// Stand-in for the sniper kit's TouchScreenVal: a screen area (in pixels, origin bottom-left as Input's) that takes
// aiming drags. A finger that touches down inside it is followed until it lifts; OnDragDirection gives how far it has
// moved, either since the last call (true) or since it touched down (false).
using UnityEngine;

public class TouchScreenVal
{
	Rect area;
	int fingerId = -1;
	Vector2 start, last;

	public TouchScreenVal(Rect area, TouchPosition position)
	{
		this.area = area;
	}

	public Vector2 OnDragDirection(bool sinceLastCall)
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (fingerId == -1 && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && area.Contains(touch.position))
			{
				fingerId = touch.fingerId;
				start = last = touch.position;
			}
			if (touch.fingerId != fingerId)
				continue;
			Vector2 delta = touch.position - (sinceLastCall ? last : start);
			last = touch.position;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				fingerId = -1;
			return delta;
		}
		fingerId = -1;
		return Vector2.zero;
	}

	// The kit drew a hint of the touch area at its TouchPosition corner; there is no rendering here.
	public void Draw()
	{
	}
}
