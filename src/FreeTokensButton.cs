/*
 * Grants free tokens when released. It starts the Slots points counter's free-point routine and
 * clears the out-of-tokens wait.
 */
using UnityEngine;

public class FreeTokensButton : MonoBehaviour
{
	bool _pressed;
	protected Camera _camera;
	protected UIBistateInteractivePanel _panel;
	
	void Awake()
	{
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
				// Finds the "Slots" game's "PointsCounter" reactor and runs CountFreePoints on
				// Game's coroutine host. The routine therefore keeps running if this button is
				// disabled.
				Game.Instance.StartCoroutine((Game.Instance.ReactingGames.Find(g => g.name == "Slots").Reactors.Find(r => r.name == "PointsCounter") as PointCounter).CountFreePoints());
				// An empty "OutOfTokens" value is what SlotsGame checks before starting a new
				// free-token wait. Clearing it lets the next shortfall begin a fresh countdown.
				PlayerPrefs.SetString("OutOfTokens", string.Empty);
				Game.Instance.TimeToReward = -1f;
				_pressed = false;
				break;
		}
	}
}
