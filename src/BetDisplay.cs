/*
 * Shows a bet level as a coin amount in a child SpriteText, plays a particle burst, and turns four
 * dial transforms to a preset pose for that level. Start looks up the text and particle system
 * itself and shows level 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BetDisplay : MonoBehaviour
{
	[SerializeField]private List<Transform> _dials;
	[SerializeField]private SpriteText _display;
	[SerializeField]private ParticleSystem _particle;

	void Start ()
	{
		_display = transform.Find("Text").GetComponent<SpriteText>();
		_particle = GetComponentInChildren<ParticleSystem>();
		Display(1);
	}

	public void Display(int amt)
	{
		// Level 1 shows half the multiplier, and higher levels show (level - 1) times it; with
		// BetMultiplier 10, levels 1, 2 and 3 show 5, 10 and 20.
		if(amt == 1)
			_display.Text = (amt * Game.Instance.BetMultiplier / 2).ToString();
		else
			_display.Text = ((amt - 1) * Game.Instance.BetMultiplier).ToString();

		_particle.Play();
		// Dial poses exist only for bet levels 1 to 3; any other level leaves the dials as they
		// were.
		switch (amt)
		{
		// _dials needs at least four entries; with fewer, this indexing throws.
		case 1:
			_dials[0].localRotation = Quaternion.Euler(0,0,0);
			_dials[1].localRotation = Quaternion.Euler(0,0,0);
			_dials[2].localRotation = Quaternion.Euler(180,0,0);
			_dials[3].localRotation = Quaternion.Euler(0,0,0);
			break;
		case 2:
			_dials[0].localRotation = Quaternion.Euler(0,0,0);
			_dials[1].localRotation = Quaternion.Euler(0,0,0);
			_dials[2].localRotation = Quaternion.Euler(0,0,0);
			_dials[3].localRotation = Quaternion.Euler(36,0,0);
			break;
		case 3:
			_dials[0].localRotation = Quaternion.Euler(0,0,0);
			_dials[1].localRotation = Quaternion.Euler(0,0,0);
			_dials[2].localRotation = Quaternion.Euler(180,0,0);
			_dials[3].localRotation = Quaternion.Euler(36,0,0);
			break;
		}

	}
}
