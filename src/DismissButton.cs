/*
 * Closes the panel this button sits in, on release or tap. It puts the UI back the way the menu
 * buttons found it.
 */
using UnityEngine;

public class DismissButton : MonoBehaviour
{
	UIBistateInteractivePanel _panel;

	[SerializeField]
	UIButton _reenable;
		
	void Awake()
	{
		GetComponent<UIButton>().AddInputDelegate(TouchDelegate);
		_panel = transform.parent.GetComponent<UIBistateInteractivePanel>();
	}
	
	void TouchDelegate (ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
				// Camera slot 0 goes back to Camera.main. This undoes the UI-camera swap the menu
				// buttons make before bringing a panel in.
				UIManager.instance.ReplaceCamera(0, Camera.main);
				if(_reenable != null) _reenable.controlIsEnabled = true;
				_panel.Dismiss();
				UITopBar.Instance.Show();
				break;
		}
	}
}
