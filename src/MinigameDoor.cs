/*
 * Awake leaves this door's 3D button disabled; a press disables it again and records this door as
 * LastTouched on the parent's Scratcher.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton3D))]
public class MinigameDoor : ItemContainer
{
	[HideInInspector] public UIButton3D Button;
	
	protected override void Awake()
	{
		base.Awake ();

		Button = GetComponent<UIButton3D>();
		Button.AddInputDelegate(TouchDelegate);
		Button.controlIsEnabled = false;
	}
	
	void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			Button.controlIsEnabled = false;
			transform.parent.GetComponent<Scratcher>().LastTouched = this;
			break;
		}
	}
}
