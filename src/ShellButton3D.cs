/*
 * Gives a 3D button a pressed look by moving it 0.1 along local negative Z on press and back on
 * release, tap or release off, then logs a message if some game is IDLE.
 */
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;

public class ShellButton3D : ShellButton {
	
	/// <summary>
	/// The base Awake is not called, so only this class's delegate is attached, to the UIButton3D.
	/// </summary>
	protected override void Awake()
	{
		GetComponent<UIButton3D>().AddInputDelegate(TouchDelegate);
	}

	void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{

		case POINTER_INFO.INPUT_EVENT.PRESS:
			transform.Translate(new Vector3(0, 0, -0.1f), Space.Self);
			break;

		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			// Moving back before the IDLE check keeps the button position restored even when the
			// check returns early.
			transform.Translate(new Vector3(0, 0, 0.1f), Space.Self);
			if (!Game.Instance.ReactingGames.Any(g => g.State == ReactingGame.GameState.IDLE))
				return;

			Debug.Log("open the shell here");

			break;
		}
	}


}
