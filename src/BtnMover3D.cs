/*
 * Base handler for 3D buttons that sink when pressed. Awake registers the virtual TouchDelegate on
 * the UIButton3D, so a subclass override is what receives the input.
 */
using UnityEngine;
using System.Linq;

public class BtnMover3D : MonoBehaviour
{
	protected bool _pressed;

	private void Awake()
	{
		GetComponent<UIButton3D>().AddInputDelegate(TouchDelegate);
	}

	protected virtual void TouchDelegate(ref POINTER_INFO ptr)
	{
		// All input is ignored unless at least one ReactingGame is idle.
		if (!Game.Instance.ReactingGames.Any(g => g.State == ReactingGame.GameState.IDLE))
			return;
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			// _pressed keeps press and release paired, so the button moves 0.2 world units toward
			// negative z once and comes back by the same amount once.
			if (_pressed)
				return;
			_pressed = true;
			this.transform.Translate(new Vector3(0,0,-0.2f),Space.World);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			if (!_pressed)
				return;
			if (_pressed)
				this.transform.Translate(new Vector3(0,0,0.2f),Space.World);
			_pressed = false;
			break;
		}
	}
}
