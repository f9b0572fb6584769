/*
 * Tracks whether a pointer is currently held down on this UI element, so other code can poll
 * IsPressed each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonPressedState : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	bool _pressed = false;

	public void OnPointerDown(PointerEventData eventData)
	{
		_pressed = true;
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		_pressed = false;
	}

	public bool IsPressed()
	{
		return _pressed;
	}
}
