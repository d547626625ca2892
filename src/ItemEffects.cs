/*
 * Plays named effects on request. PlaySound hands the effect name straight to
 * AudioController.Play.
 */
using UnityEngine;

public class ItemEffects : MonoBehaviour
{
	public void PlayParticle(string particle)
	{
	}

	public void PlaySound(string effect)
	{
		AudioController.Play(effect);
	}
}
