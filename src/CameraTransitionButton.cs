/*
 * Registers a handler on the attached UIButton3D in Awake; TransitionCurve is a public string set
 * from outside.
 */
using UnityEngine;

public class CameraTransitionButton:MonoBehaviour
{
	public string TransitionCurve;

	private void Awake()
	{
		GetComponent<UIButton3D>().AddInputDelegate(TouchDelegate);
	}

	private void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			break;
		}
	}
}
