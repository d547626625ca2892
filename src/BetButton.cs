/*
 * Extends the sinking-button motion of the base class. While a bet button is held, its sibling
 * (Increase or Decrease, found by name under the same parent) and the sheet button are disabled,
 * and both are re-enabled on release. This switch runs even when the base handler returned early
 * because no game was idle.
 */
using UnityEngine;

public class BetButton : BtnMover3D
{
	[SerializeField]private UIButton sheet;

	protected override void TouchDelegate(ref POINTER_INFO ptr)
	{
		base.TouchDelegate(ref ptr);
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			transform.parent.Find(name=="Increase"?"Decrease":"Increase").GetComponent<UIButton3D>().controlIsEnabled = false;
			sheet.controlIsEnabled = false;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			transform.parent.Find(name=="Increase"?"Decrease":"Increase").GetComponent<UIButton3D>().controlIsEnabled = true;
			sheet.controlIsEnabled = true;
			break;
		}
	}
}
