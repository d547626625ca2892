/*
 * Passes a given string to the CoinAmountText label for display.
 */
using UnityEngine;

public class CollectPanel : MonoBehaviour
{
	public SpriteText CoinAmountText;

	void Start ()
	{
	}

	void Update ()
	{
		
	}

	public void SetText(string text)
	{
		CoinAmountText.Text = text;
	}
}
