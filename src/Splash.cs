/*
 * Splash screen that pulses a fade overlay while the Slots scene loads in the background.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
    [SerializeField]
    private GameObject _fade;
	// Use this for initialization
	void Start ()
	{
	    // The ping-pong loop repeats with no end of its own.
	    iTween.FadeTo(_fade, iTween.Hash("alpha", 0.25f, "time", 1, "looptype", "pingpong"));
        Application.LoadLevelAsync("Slots");
	}
}
