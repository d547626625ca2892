/*
 * Logs a message when its UIButton3D is pressed while at least one ReactingGame is idle; other
 * events are ignored.
 */
using UnityEngine;
using System.Linq;

public class Button3D : MonoBehaviour
{

	private void Awake()
	{
		GetComponent<UIButton3D>().AddInputDelegate(TransitionDelegate);
	}

	private void TransitionDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			if(Game.Instance.ReactingGames.Any(g => g.State == ReactingGame.GameState.IDLE))
			{
				Debug.Log("OPEN SHELL");
			}
			break;
		}
	}
}
