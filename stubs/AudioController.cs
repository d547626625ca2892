// Stand-in for the AudioController plug-in: no sound; it keeps which sounds and music are
// playing and each category's volume, so the game's checks and the tests can read them.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject : MonoBehaviour
{
}

public class AudioController
{
    private static readonly HashSet<string> _playing = new HashSet<string>();
    private static string _music;
    private static bool _musicPaused;
    public static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static AudioObject Play(string audioID)
    {
        StandIn.Log("AudioController.Play", audioID);
        return Sound(audioID);
    }

    public static AudioObject Play(string audioID, float volume, float delay)
    {
        StandIn.Log("AudioController.Play", audioID, volume, delay);
        return Sound(audioID);
    }

    public static void PlayMusic(string audioID)
    {
        StandIn.Log("AudioController.PlayMusic", audioID);
        _music = audioID;
        _musicPaused = false;
    }

    public static bool IsPlaying(string audioID)
    {
        StandIn.Log("AudioController.IsPlaying", audioID);
        return _music == audioID || _playing.Contains(audioID);
    }

    public static void Stop(string audioID)
    {
        StandIn.Log("AudioController.Stop", audioID);
        _playing.Remove(audioID);
        if (_music == audioID) _music = null;
    }

    public static void StopAll()
    {
        StandIn.Log("AudioController.StopAll");
        _playing.Clear();
        _music = null;
    }

    public static void PauseMusic()
    {
        StandIn.Log("AudioController.PauseMusic");
        _musicPaused = true;
    }

    public static bool IsMusicPaused()
    {
        StandIn.Log("AudioController.IsMusicPaused");
        return _musicPaused;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        StandIn.Log("AudioController.SetCategoryVolume", name, volume);
        categoryVolumes[name] = volume;
    }

    internal static void Reset()
    {
        _playing.Clear();
        _music = null;
        _musicPaused = false;
        categoryVolumes.Clear();
    }

    // The object a played sound comes back as, outside the scene.
    private static AudioObject Sound(string audioID)
    {
        // A sound played here stays playing until Stop or StopAll, whereas in the plug-in a sound
        // stops counting as playing when its clip ends.
        _playing.Add(audioID);
        var sound = Engine.Asset(new GameObject(audioID));
        sound.AddComponent<AudioSource>();
        return sound.AddComponent<AudioObject>();
    }
}
