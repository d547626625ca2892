/*
 * Plays a click sound when a tab is released after being pressed on it.
 */
using UnityEngine;

public class MenuTab : MonoBehaviour
{
	bool _pressed;

	void Start()
	{
		// The delegate is registered in Start rather than Awake.
		GetComponent<UIPanelTab>().AddInputDelegate(TouchDelegate);
	}

	void Update()
	{
		
	}

	protected virtual void TouchDelegate (ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS :
				_pressed = true;
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
				// A release or tap with no earlier press seen here makes no sound.
				if(_pressed) {
					AudioController.Play("ButtonClick");
				}
				_pressed = false;
				break;
		}
	}
}
