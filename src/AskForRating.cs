/*
 * Runs an in-game rating prompt. CheckRating, called from elsewhere, shows a star page only when
 * no minigame is running, a ReactingGame is idle, the player is not marked as rated, and at least
 * ten minutes have passed since the stored LastRate time. A star tap records the rating from the
 * button's name and switches to the high or low follow-up page. Each closing button starts
 * SendRatingData, restores Camera.main in the UI manager, dismisses the panel and shows the top
 * bar. SendRatingData posts the rating and typed feedback, then updates PlayerPrefs either to stop
 * the prompt for good or to schedule another one in ten minutes.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Text;

public class AskForRating : MonoBehaviour
{
	private const int Delay = 1;
	public GameObject StarsPage, HighRatingPage, LowRatingPage;
	public UIButton3D[] HighRatingsStarButtons, LowRatingsStarButtons;
	public UIButton3D HighRatingsSureButton, HighRatingsNoThanksButton, LowRatingsSendButton, LowRatingsCancelButton, LowRatingsTextField;
	public SpriteText MessageText;

	private string recordFeedbackURL = "https://dev.zendefen.example/nordara_php/RecordFeedback.php";

	protected Camera _camera;
	protected UIBistateInteractivePanel _panel;
	protected bool showingMenu;
	/// <summary>
	/// _pressed is one flag shared by every button delegate in this class. rated starts true, and
	/// Start clears it only when PlayerPrefs has no Rated key, so CheckRating cannot show the
	/// prompt before Start has run.
	/// </summary>
	private bool _pressed, rated=true;
	private TouchScreenKeyboard keyboard;
	/// <summary>
	/// ratingNum holds the star count parsed by the star delegates. storeRate records whether the
	/// player chose the store, and SendRatingData uses it to decide whether to stop asking.
	/// </summary>
	private int ratingNum;
	private bool storeRate;
	private static AskForRating _instance;
	public static AskForRating Instance {get { return _instance; }}
	private float _idleTime;

	private void Awake()
	{
		// Each Awake replaces the static instance, so with several copies in a scene Instance
		// refers to the last one woken.
		_instance = this;
	}

	private void Start ()
	{
		// Needs a GameObject tagged UICamera with a child named Rating that carries the panel;
		// otherwise these lookups throw.
		_camera = GameObject.FindGameObjectWithTag("UICamera").camera;
		_panel = _camera.transform.Find("Rating").GetComponent<UIBistateInteractivePanel>();

		for (int i=0; i<HighRatingsStarButtons.Length; i++)
		{
			HighRatingsStarButtons[i].AddInputDelegate(HighRatingsStarButtonsDelegate);
		}

		for (int i=0; i<LowRatingsStarButtons.Length; i++)
		{
			LowRatingsStarButtons[i].AddInputDelegate(LowRatingsStarButtonsDelegate);
		}

		HighRatingsSureButton.AddInputDelegate(HighRatingsSureButtonDelegate);
		HighRatingsNoThanksButton.AddInputDelegate(HighRatingsNoThanksButtonDelegate);
		LowRatingsSendButton.AddInputDelegate(LowRatingsSendButtonDelegate);
		LowRatingsCancelButton.AddInputDelegate(LowRatingsCancelButtonDelegate);
		LowRatingsTextField.AddInputDelegate(LowRatingsTextFieldDelegate);

		rated = true;

		// The Rated key is written only by SendRatingData, and its presence alone, not its value,
		// marks the player as done.
		if (!PlayerPrefs.HasKey("Rated"))
		{
			rated = false;
		}
	}

	private void Update()
	{
		if (keyboard != null)
		{
			// Trims the on-screen keyboard text to 217 characters each frame and mirrors it into
			// MessageText, which SendRatingData sends as the feedback.
			if (keyboard.text.Length > 217)
			{
				keyboard.text = keyboard.text.Substring(0,217);
			}
			MessageText.Text = keyboard.text;
			// Dropping the reference once the keyboard closes stops the mirroring, and MessageText
			// keeps the last text.
			if (keyboard.done || keyboard.wasCanceled)
				keyboard = null;
		}
	}
	
	private void ShowReminder ()
	{
		// Swaps the rating camera into UI manager slot 0 so its buttons get input. The prompt
		// always opens on the star page, with both follow-up pages hidden.
		_idleTime = 0;
		showingMenu = true;
		UIManager.instance.ReplaceCamera(0,_camera);

		StarsPage.SetActive(true);
		HighRatingPage.SetActive(false);
		LowRatingPage.SetActive(false);

		_panel.BringIn();
		UITopBar.Instance.Hide();
	}

	public void HideReminder()
	{
		// Only clears the idle timer and the showingMenu flag; the panel and camera are left as
		// they are.
		_idleTime = 0;
		showingMenu = false;
	}

	#region EZGUI delegates
	protected virtual void HighRatingsStarButtonsDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			_pressed = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			// A release, tap or release-off acts only if a PRESS came first, and _pressed is
			// cleared afterwards so one press triggers one action.
			if (_pressed == true)
			{
				// The rating is the last character of the tapped button's GameObject name, so each
				// star's name must end in a single digit; for example, a name ending in 4 gives
				// ratingNum 4. Any other last character makes int.Parse throw.
				ratingNum = int.Parse(ptr.targetObj.name.Substring(ptr.targetObj.name.Length-1,1));
				StarsPage.SetActive(false);
				HighRatingPage.SetActive(true);
			}
			_pressed = false;
			break;
		}
	}

	protected virtual void LowRatingsStarButtonsDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			_pressed = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			if (_pressed == true)
			{
				// Same parsing as the high-rating stars, but this leads to the low-rating page
				// with the feedback text field.
				ratingNum = int.Parse(ptr.targetObj.name.Substring(ptr.targetObj.name.Length-1,1));
				StarsPage.SetActive(false);
				LowRatingPage.SetActive(true);
			}
			_pressed = false;
			break;
		}
	}

	protected virtual void HighRatingsSureButtonDelegate (ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			_pressed = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			if (_pressed == true)
			{
				// storeRate must be set before StartCoroutine, which runs SendRatingData up to its
				// first yield at once and writes the flag into the form.
				storeRate = true;
				StartCoroutine(SendRatingData());
				// Opens the app's store page outside the game, then closes the prompt.
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.ZendeFen.JungleJackpotSlots");
				UIManager.instance.ReplaceCamera(0, Camera.main);
				_panel.Dismiss();
				UITopBar.Instance.Show();
			}
			_pressed = false;
			break;
		}
	}

	protected virtual void HighRatingsNoThanksButtonDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			_pressed = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			if (_pressed == true)
			{
				// Declining still sends the rating. With storeRate false, SendRatingData may
				// schedule another prompt under its counter rule.
				storeRate = false;
				StartCoroutine(SendRatingData());
				UIManager.instance.ReplaceCamera(0, Camera.main);
				_panel.Dismiss();
				UITopBar.Instance.Show();
			}
			_pressed = false;
			break;
		}
	}
	
	protected virtual void LowRatingsSendButtonDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			_pressed = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			if (_pressed == true)
			{
				// Sends the feedback typed into MessageText along with the rating.
				storeRate = false;
				StartCoroutine(SendRatingData());
				UIManager.instance.ReplaceCamera(0, Camera.main);
				_panel.Dismiss();
				UITopBar.Instance.Show();
			}
			_pressed = false;
			break;
		}
	}

	protected virtual void LowRatingsCancelButtonDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			_pressed = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			if (_pressed == true)
			{
				// Cancelling also posts the rating, with whatever feedback text was typed so far.
				storeRate = false;
				StartCoroutine(SendRatingData());
				UIManager.instance.ReplaceCamera(0, Camera.main);
				_panel.Dismiss();
				UITopBar.Instance.Show();
			}
			_pressed = false;
			break;
		}
	}

	protected virtual void LowRatingsTextFieldDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) 
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			// Opens the system keyboard seeded with the current feedback; Update then copies its
			// text back every frame.
			keyboard = TouchScreenKeyboard.Open(MessageText.Text);
			break;
		}
	}
	#endregion

	private IEnumerator SendRatingData()
	{
		// When offline, nothing is sent and no PlayerPrefs change, so the prompt stays eligible
		// against its old time.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WWWForm form = new WWWForm();
			form.AddField("id",SystemInfo.deviceUniqueIdentifier);
			form.AddField("rating",ratingNum);
			form.AddField("feedback",MessageText.Text);
			form.AddField("did_store_rate", storeRate?1:0); 

			form.AddField("device", SystemInfo.deviceModel);

			var formHeaders = form.headers;
			// Adds an HTTP Basic Authorization header built from a fixed user:password string,
			// ASCII-encoded and then Base64-encoded.
			formHeaders["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("FEEDBACK_USER:FEEDBACK_PASSWORD"));
			byte[] rawData = form.data;

			WWW w = new WWW(recordFeedbackURL,rawData,formHeaders);
			// Waits for the request to finish; the PlayerPrefs update below runs after it,
			// whatever the server replied.
			yield return w;

			// Stops asking for good when the rating is below 4, the player went to the store, or
			// RatingCounter is already 2 or more. Example: a 5-star rating declined three times in
			// a row sets RatingCounter to 1, then 2, and marks Rated on the third.
			if (ratingNum < 4 || storeRate || (PlayerPrefs.HasKey("RatingCounter") && PlayerPrefs.GetInt("RatingCounter") >= 2))
			{
				PlayerPrefs.SetInt("Rated",1);
				rated = true;
			}
			else
			{
				if (PlayerPrefs.HasKey("RatingCounter"))
				{
					PlayerPrefs.SetInt("RatingCounter",PlayerPrefs.GetInt("RatingCounter") + 1);
				}
				else 
				{
					PlayerPrefs.SetInt("RatingCounter",1);
				}
				// Stamping LastRate now makes CheckRating wait ten more minutes before the next
				// prompt.
				PlayerPrefs.SetString("LastRate", DateTime.Now.ToBinary().ToString());
			}
			// Clears the feedback so the next prompt starts empty; this happens only on the online
			// path.
			MessageText.Text = string.Empty;
		}
	}

	public void CheckRating()
	{
		Debug.LogError("CheckRating");
		if (!Game.Instance.InMinigame) {
			if (Game.Instance.ReactingGames.Any(g => g.State == ReactingGame.GameState.IDLE))
			{
				if (!rated)
				{
					if (!PlayerPrefs.HasKey("LastRate"))
					{
						// With no stored time yet, the current time is stored, so the first check
						// only starts the ten-minute wait.
						PlayerPrefs.SetString("LastRate", DateTime.Now.ToBinary().ToString());
					}
					DateTime last = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("LastRate")));
					TimeSpan time = DateTime.Now.Subtract(last);
					// time is the wait remaining: ten minutes minus the time since LastRate.
					// Example: LastRate 12 minutes ago gives minus 2 minutes, every component is
					// at most zero and the reminder shows; 4 minutes ago leaves 6 minutes and
					// nothing happens.
					time = TimeSpan.FromMinutes(10).Subtract(time);

					Debug.LogError(time.TotalSeconds);
					if (time.Seconds <= 0 && time.Minutes <= 0 && time.Hours <= 0 && time.Days <= 0)
					{
						ShowReminder();
					}
				}
			}
		}
	}
}
