/*
 * A set of public entry points that each take at most one argument and trigger UI, game, audio and
 * effect changes: the login display, enabling a named game, music and effect playback, lightning,
 * day/night and rain. The only state is the day/night flag. Awake creates the camera fade that
 * ToggleDayNight tweens.
 */
using UnityEngine;

public class TransitionMessenger : MonoBehaviour 
{
    [SerializeField]
    private Transform[] _lightningPositions;

    private bool _night;

    [SerializeField]
    private ParticleSystem _rain;

    private void Awake()
    {
        iTween.CameraFadeAdd();
    }

    public void CheckLogin()
    {
        UITopBar.Instance.InitDisplay();
        // The jackpot coroutine runs on this object, so it stops if this object is disabled.
        StartCoroutine(UITopBar.Instance.InitJackpot());

        UITopBar.Instance.Show();
    }

    public void EnableGame(string name)
    {
        // name must match a reacting game, or Find returns null.
        Game.Instance.ReactingGames.Find(g => g.name == name).EnableGame();
    }

    public void SwitchMusic(string track)
    {
        AudioController.PlayMusic(track);
    }

    public void PlayEffect(string effect)
    {
        AudioController.Play(effect);
    }

    public void TriggerLightning(int index)
    {
        // index must fall within _lightningPositions.
        PoolManager.Pools["Particles"].Spawn(PoolManager.Pools["Particles"].prefabs["Lightning"].particleSystem, _lightningPositions[index].position,
                                             _lightningPositions[index].rotation);
        AudioController.Play("Thunder");

    }


    public void ToggleDayNight()
    {
        // Night fades to a 0.15 fade amount and day fades back to 0; the scene starts as day.
        iTween.CameraFadeTo(_night?0f:0.15f, 1f);
        _night = !_night;

    }

    public void ToggleRain()
    {
        // Flips the rain between playing and stopped.
        if (_rain.isPlaying)
            _rain.Stop();
        else
            _rain.Play();
    }
}
