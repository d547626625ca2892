/*
 * Starts a token purchase on release or tap, after playing the attached AudioSource and disabling
 * the UIButton to block repeat taps.
 */
using UnityEngine;

public class BuyTokensButton : MonoBehaviour
{
	private void Awake()
	{
		GetComponent<UIButton>().AddInputDelegate(TouchDelegate);
	}

	private void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			audio.Play();
			GetComponent<UIButton>().controlIsEnabled = false;

			// When offline, it shows the alert keyed "Internet" and re-enables the button; on the
			// purchase path the button stays disabled here.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				MessageManager.Instance.PopAlertMessage("Internet");
				GetComponent<UIButton>().controlIsEnabled = true;
				return;
			}

			PurchaseManager.Instance.BuyItem();
			break;
		}
	}
}
