/*
 * Runs a reaction that, when win_id is 1, spins the coin icon once and runs the base reaction,
 * then shows token count except for demo users.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class CoinsCounter : Reactor
{
	[SerializeField]
	private GameObject _icon;

	[SerializeField]
	private SpriteText _text;
	
	
	public override void React()
	{
		if(Game.Instance.EntryResults["win_id"].Value<int>() == 1)
		{
			base.React();
			
			iTween.RotateBy(_icon, new Vector3(0, 1f, 0), 1f);
		}
		
		if(Game.Instance.UserData["demo_user"].Value<bool>())
			return;

		_text.Text = Game.Instance.UserData["user_tokens"].Value<string>();
	}
}
