/*
 * Swaps one menu panel for another on press.
 */
using UnityEngine;

public class MenuNavBtn : MonoBehaviour
{
	[SerializeField]
	UIPanelBase _nextPanel;

	void Awake()
	{
		GetComponent<UIButton>().AddInputDelegate(TouchDelegate);
	}

	void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS:
				// The panel being left is taken to be the component on this button's grandparent
				// transform.
				transform.parent.parent.GetComponent<UIPanelBase>().Dismiss();
				_nextPanel.BringIn();
				break;
		}
	}
}
