/*
 * Listens for release or tap on this object's UIButton and, only while some registered game is
 * IDLE, starts OpenShell, which just waits half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class ShellButton : MonoBehaviour
{
	/// <summary>
	/// Virtual so ShellButton3D can attach to a UIButton3D instead.
	/// </summary>
	protected virtual void Awake()
	{
		GetComponent<UIButton>().AddInputDelegate(TouchDelegate);
	}

	void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
				if (!Game.Instance.ReactingGames.Any(g => g.State == ReactingGame.GameState.IDLE))
					return;

				StartCoroutine(OpenShell());
				break;
		}
	}

	IEnumerator OpenShell()
	{
		yield return new WaitForSeconds(0.5f);
	}
}
