/*
 * Sends a button press to the parent's PointCounter so the count is skipped.
 */
using UnityEngine;

public class SkipCount : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<UIButton>().AddInputDelegate(TouchDelegate);
    }

    private void TouchDelegate(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            // Only PRESS acts; other pointer events are ignored.
            case POINTER_INFO.INPUT_EVENT.PRESS:
                transform.parent.GetComponent<PointCounter>().SkipCount();
                break;
        }
    }
}
