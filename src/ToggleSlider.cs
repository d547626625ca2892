/*
 * Saves an on/off slider as its category's Enabled flag and reapplies volumes. On release the
 * value is rounded, stored and written back, then SettingsManager recalculates every category.
 */
using UnityEngine;

public class ToggleSlider : MonoBehaviour
{
    [SerializeField]
    private UISlider _controlledSlider;

    private UISlider _slider;

	// Use this for initialization
	void Start () {
	    _slider = gameObject.GetComponent<UISlider>();
	    _slider.AddInputDelegate(TouchDelegate);
	}

    void TouchDelegate(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                // For example, "Music:Toggle" stores 0 or 1 under "MusicEnabled", the key
                // SettingsManager checks.
                PlayerPrefs.SetInt(gameObject.name.Replace(":Toggle", "Enabled"), Mathf.RoundToInt(_slider.Value));
                // Writing the value back snaps the slider to the stored whole number.
                _slider.Value = PlayerPrefs.GetInt(gameObject.name.Replace(":Toggle", "Enabled"));
                SettingsManager.Instance.ToggleVolume();
                break;
        }
    }
}
