/*
 * A 3D button that opens the Settings panel on the purchase tab. On press it sinks the button
 * slightly, and on release it plays its sound, restores the button, then opens the panel unless
 * play is busy.
 */
using UnityEngine;
using System.Linq;

public class MenuButton : MonoBehaviour
{
	bool _pressed;
	protected Camera _camera;
	protected UIBistateInteractivePanel _panel;

	void Awake()
	{
		_camera = GameObject.FindGameObjectWithTag("UICamera").camera;
		_panel = _camera.transform.Find("Settings").GetComponent<UIBistateInteractivePanel>();
		
		// This listens on a UIButton3D component. ComboMenuButton's own Awake wires a UIButton
		// instead.
		GetComponent<UIButton3D>().AddInputDelegate(TouchDelegate);
	}

	protected virtual void TouchDelegate (ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS :
				_pressed = true;
				// Moves the button 0.1 along its local z axis as press feedback. The release
				// branch moves it back by the same amount.
				transform.Translate(new Vector3(0f,0f,-0.1f),Space.Self);
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				// Only a release that follows a press seen here acts. RELEASE_OFF is included so
				// the button also returns when the finger slides off.
				if(_pressed) {
					audio.Play();
					transform.Translate(new Vector3(0f,0f,0.1f),Space.Self);

					// Nothing opens while no reacting game is idle, or while any message panel is
					// showing. An empty game list also counts as "none idle".
					if(Game.Instance.ReactingGames.All(g => g.State != ReactingGame.GameState.IDLE) || MessageManager.Instance._panels.Any(p => p.State == UIBistateInteractivePanel.STATE.SHOWING)) return;
					// Input camera slot 0 is switched to the UI camera that parents the Settings
					// panel. DismissButton switches it back.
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
