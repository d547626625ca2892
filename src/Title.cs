/*
 * Runs the title screen: fades the camera in, pops the logo and play button after half a second,
 * and hands control to the slots game on a tap. A press shrinks the button and plays particles and
 * sound. A release or tap hides the title, plays the intro camera animation, marks Slots as
 * pending and swaps the UI camera.
 */
using System.Collections;
using UnityEngine;

public class Title : MonoBehaviour
{
    [SerializeField]
    private UIButton _btn;

    [SerializeField]
    private UIBistateInteractivePanel _panel;

    [SerializeField]
    private Transform _particles;

    [SerializeField]
    private Transform _btnParticles;

    private Vector3 btnScale;

	void Awake () {
        iTween.CameraFadeFrom(1f, 0.5f);
	    _btn.AddInputDelegate(TouchDelegate);
	    // Particles stay off until Start pops the logo.
	    _particles.gameObject.SetActive(false);
	    // Press scales from this value, so release can restore it.
	    btnScale = _btn.transform.localScale;
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{

	    Transform logo = transform.Find("TitleLogo");
	    // Sampling frame 0 holds the logo and button in their first pose during the delay.
	    logo.gameObject.SampleAnimation(logo.animation.clip, 0);
	    _btn.gameObject.SampleAnimation(_btn.animation.clip, 0);

	    yield return new WaitForSeconds(0.5f);

	    AudioController.Play("LogoPop");
	    logo.animation.Play();
	    _btn.animation.Play();
	    _particles.gameObject.SetActive(true);
	}

    void TouchDelegate(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                _btn.transform.localScale = btnScale*0.8f;
                _btnParticles.particleSystem.Play();
                AudioController.Play("PlayButton");
                break;

            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                _btn.transform.localScale = btnScale;
                _btn.audio.Play();
                // Stops further input once the intro starts.
                _btn.controlIsEnabled = false;
                _btn.renderer.enabled = false;
                _particles.gameObject.SetActive(false);
                _panel.Dismiss();
                Camera.main.animation.Play("Intro");

                // Sets PENDING on the game named Slots; Find returns null if no game has that
                // name.
                Game.Instance.ReactingGames.Find(g=>g.name == "Slots").State = ReactingGame.GameState.PENDING;
                // Moves Tiki to its local origin over half a second.
                iTween.MoveTo(Tiki.Instance.gameObject, iTween.Hash("position", Vector3.zero, "time", 0.5f, "islocal", true));
                Tiki.Instance.animation.Play();

				AudioController.Play("Open - Here We Go!");
                AudioController.Play("StartGame");
                UIManager.instance.ReplaceCamera(0, Camera.main);
                break;
        }
    }
}
