using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// Receives the user info sent to it by name, e.g. from SpoofLogin.
/// </summary>
public class ShellMessageReceiver : MonoBehaviour
{
	public void HandleUserInfo(string message)
	{
		var info = JObject.Parse(message);
		if (!info["success"].Value<bool>())
			return;

		// UserData drops every value until the game is started.
		Game.Instance.IsStarted = true;
		Game.Instance.UserData = (JObject)info["data"];
	}
}
