/*
 * Opens the Settings panel on its purchase tab when the out-of-tokens button is released. It
 * follows MenuButton's release rules without the sound or button movement.
 */
using UnityEngine;
using System.Linq;

public class OutOfTokensButton : MonoBehaviour
{
	bool _pressed;
	protected Camera _camera;
	protected UIBistateInteractivePanel _panel;
	
	void Awake()
	{
		_camera = GameObject.FindGameObjectWithTag("UICamera").camera;
		_panel = _camera.transform.Find("Settings").GetComponent<UIBistateInteractivePanel>();

		GetComponent<UIButton>().AddInputDelegate(TouchDelegate);

	}
	
	protected virtual void TouchDelegate (ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS :
				_pressed = true;
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				if(_pressed) {
					// No panel opens while no reacting game is idle, or while a message panel is
					// already showing.
					if(Game.Instance.ReactingGames.All(g => g.State != ReactingGame.GameState.IDLE) || MessageManager.Instance._panels.Any(p => p.State == UIBistateInteractivePanel.STATE.SHOWING)) return;
					// Slot 0 is pointed at the UI camera so the panel receives input;
					// DismissButton restores Camera.main.
					UIManager.instance.ReplaceCamera(0, _camera);
					_panel.transform.Find("PurchaseTab").GetComponent<UIPanelTab>().Value = true;
					_panel.BringIn();
					UITopBar.Instance.Hide();
				}
				_pressed = false;
				break;
		}
	}
		
}
