/*
 * Shows an animated swipe hint after ten seconds of idle play and hides it on demand. Update adds
 * up time only while no minigame runs and some reacting game is idle. Otherwise the timer pauses
 * rather than resetting. Showing and hiding both reset the timer, and the singleton lets input
 * code hide the hint.
 */
using UnityEngine;
using System.Linq;

public class SwipeReminder : MonoBehaviour 
{
    private const int Delay = 10;

    private static SwipeReminder _instance;
    public static SwipeReminder Instance
    {
        get { return _instance; }
    }

    private float _idleTime;


    private void Awake()
    {
        _instance = this;
    }

	// Update is called once per frame
	void Update () {
        if (!Game.Instance.InMinigame)
        {
            if (Game.Instance.ReactingGames.Any(g => g.State == ReactingGame.GameState.IDLE))
            {
                _idleTime += Time.deltaTime;
                if (_idleTime >= Delay)
                {
                    ShowReminder();
                }
            }
        }
	}

    private void ShowReminder()
    {
        _idleTime = 0;
        foreach (Transform trans in transform)
        {
            trans.renderer.enabled = true;
        }
        // Plays SwipeFingerRight when Direction is below 1, otherwise SwipeFingerLeft.
        animation.Play(string.Format("SwipeFinger{0}", ((SlotsGame)Game.Instance.ReactingGames.Find(g=>g.name == "Slots")).Direction < 1 ? "Right" : "Left"));
    }

    public void HideReminder()
    {
        _idleTime = 0;
        foreach (Transform trans in transform)
        {
            trans.renderer.enabled = false;
        }
        animation.Stop();
        // Samples frame 0 so the hint returns to its starting pose.
        gameObject.SampleAnimation(animation.clip, 0);
    }
}
