/*
 * Opens the Settings panel on its combo page instead of the purchase page. It reuses MenuButton's
 * press handling and then switches the shown tab.
 */
using UnityEngine;

public class ComboMenuButton : MenuButton
{
	void Awake()
	{
		_camera = GameObject.FindGameObjectWithTag("UICamera").camera;
		_panel = _camera.transform.Find("Settings").GetComponent<UIBistateInteractivePanel>();
		
		GetComponent<UIButton>().AddInputDelegate(TouchDelegate);
	}
	
	protected override void TouchDelegate(ref POINTER_INFO ptr)
	{
		// The base call runs first, so its press movement, sound and purchase-tab selection happen
		// before the tab switch below. This switch still runs when the base returns early.
		base.TouchDelegate(ref ptr);
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF :
				// Brings the "Combos" panel in through the Settings panel's UIPanelManager. The
				// audio tab is cleared and the combo tab is set so the tab strip matches that
				// panel.
				_panel.gameObject.GetComponent<UIPanelManager>().BringIn("Combos");
				_panel.transform.Find("AudioTab").GetComponent<UIPanelTab>().Value = false;
				_panel.transform.Find("ComboTab").GetComponent<UIPanelTab>().Value = true;
				break;
			default:
				break;
		}
	}
}
