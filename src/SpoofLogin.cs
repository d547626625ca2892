/*
 * On release or tap, sends a fixed user-info JSON with 50 points, 0 tokens, a free flag and
 * success to HandleUserInfo on ShellMessageReceiver.
 */
using UnityEngine;

public class SpoofLogin : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
		GetComponent<UIButton>().AddInputDelegate(TouchDelegate);
	}

	void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
				GameObject.Find("ShellMessageReceiver").SendMessage("HandleUserInfo", "{\"data\": {\"user_points\": 50, \"user_tokens\": 0, \"is_free\": true}, \"success\": true}");
				break;
			
		}
	}
}
