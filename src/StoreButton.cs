/*
 * Passes a selected store radio button to PurchaseManager, using the object's name as the
 * selection number.
 */
using UnityEngine;

public class StoreButton : MonoBehaviour 
{
    private UIRadioBtn radioBtn;

    private void Start()
    {
        radioBtn = GetComponent<UIRadioBtn>();
        radioBtn.AddValueChangedDelegate(MyDelegate);
    }


    private void MyDelegate(IUIObject obj)
    {
        // The object name must parse as an integer, or int.Parse throws.
        if (obj == radioBtn) PurchaseManager.Instance.Selection = int.Parse(gameObject.name);
    }
}
