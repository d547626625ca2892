/*
 * Pauses or resumes all scaled game time through Unity's global time scale.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static void Pause()
    {
        Time.timeScale = 0f;
    }

    public static void Unpause()
    {
        Time.timeScale = 1f;
    }
}
