/*
 * Keeps audio settings in PlayerPrefs and applies them to AudioController categories. Awake fills
 * in missing defaults, then loads each volume slider from its saved value and hooks up its change
 * handler. UI objects are matched to categories by the part of their name before ':'. Volume
 * changes are always saved but applied only while the category's Enabled flag is nonzero.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    private static SettingsManager _instance;

    public static SettingsManager Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private List<UISlider> _toggles;

    [SerializeField]
    private List<UISlider> _volumeSliders;

    private string category;

    private void Awake()
    {
        // Categories start enabled; values already saved are never overwritten.
        if (!PlayerPrefs.HasKey("MusicEnabled")) PlayerPrefs.SetInt("MusicEnabled", 1);
        if (!PlayerPrefs.HasKey("SFXEnabled")) PlayerPrefs.SetInt("SFXEnabled", 1);
        if (!PlayerPrefs.HasKey("VoiceEnabled")) PlayerPrefs.SetInt("VoiceEnabled", 1);

        if (!PlayerPrefs.HasKey("VoiceVolume"))
        {
            
            PlayerPrefs.SetFloat("VoiceVolume", 0.65f);
            Debug.Log("Initialized Voice Volume To: " + PlayerPrefs.GetFloat("VoiceVolume"));
        }

        if (!PlayerPrefs.HasKey("MusicVolume"))
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.75f);
            Debug.Log("Initialized Music Volume To: " + PlayerPrefs.GetFloat("MusicVolume"));
        }

        if (!PlayerPrefs.HasKey("SFXVolume"))
        {
            PlayerPrefs.SetFloat("SFXVolume", 1f);
            Debug.Log("Initialized SFX Volume To: " + PlayerPrefs.GetFloat("SFXVolume"));
        }

        foreach (var slider in _volumeSliders)
        {
            // For example, a slider named "Music:Level" reads "MusicVolume".
            slider.defaultValue = PlayerPrefs.GetFloat(string.Format("{0}Volume", slider.name.Split(':')[0]));
            slider.Value = slider.defaultValue;
            slider.AddValueChangedDelegate(ChangeVolumeDelegate);

            // Applied whatever the category's Enabled flag says.
            AudioController.SetCategoryVolume(
                    string.Format("{0}", slider.name.Split(':')[0]),
                    PlayerPrefs.GetFloat(string.Format("{0}Volume", slider.name.Split(':')[0])));
        }

        // Instance stays null until this Awake finishes.
        _instance = this;
    }

    private void OnEnable()
    {
    }

    private void Start()
    {
    }

    public void ChangeVolumeDelegate(IUIObject obj)
    {
        // The category field is overwritten on each call and holds only the last category handled.
        category = obj.name.Split(':')[0];
        AdjustValue(category, ((UISlider) obj).Value);
    }

    /// <summary>
    /// Toggle names follow the same "Category:" form. A toggle at 0 sets its category to 0; otherwise the saved volume
    /// is restored.
    /// </summary>
    public void ToggleVolume()
    {
        foreach (var toggle in _toggles)
        {
            category = toggle.name.Split(':')[0];
            AudioController.SetCategoryVolume(category,
                                              toggle.Value == 0
                                                  ? 0
                                                  : PlayerPrefs.GetFloat(string.Format("{0}Volume", category)));
        }
    }

    private void AdjustValue(string prop, float val)
    {

        PlayerPrefs.SetFloat(string.Format("{0}Volume", prop), val);
        // A disabled category still has its new volume saved, and ToggleVolume restores it when
        // the category is re-enabled.
        if (PlayerPrefs.GetInt(string.Format("{0}Enabled", prop)) != 0)
        {
            AudioController.SetCategoryVolume(
                prop,
                PlayerPrefs.GetFloat(string.Format("{0}Volume", prop)));
        }
    }
}
