using UnityEngine;
using System.Collections;

/// <summary>
/// Rolls a win up from zero while adding it on top of the credits shown in the top bar, then saves
/// the total to PlayerPrefs.
/// </summary>
public class PointCounter : Reactor {
    private const float _fadeTime = 0.5f;

	private bool _sparkling;
	private bool _onFire;

    private SpriteText _counter;
	private SpriteText _prizePoints;
    private Transform _icon;

	private int _currentCount;

    [SerializeField] private ParticleSystem _coins, _fire;

    public SwipeSheet sheet;

    #region MonoBehaviour

    protected override void Start() {
        base.Start();
        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize() {
        // Waits one frame so UITopBar.Instance has been assigned before its fields are read.
        yield return null;
        _prizePoints = UITopBar.Instance.PrizePoints;
        _icon = UITopBar.Instance.PrizePointsIcon;
        _counter = GetComponent<SpriteText>();
        // "N0" formatting adds the device's group separators and no decimals. CountPoints parses
        // this text back allowing those separators, so both sides must keep the same format.
        _prizePoints.Text = PlayerPrefs.GetInt("UserCredits").ToString("N0");
    }

    #endregion

    #region Reactor implementation

    public override void React() {
		// Ignores a new reaction while a count is running, and ignores zero or negative results.
		if (Reacting) return;
		if (Game.Instance.Result <= 0) return;
        base.React();
		StartCoroutine(CountPoints());
	}

	#endregion

    public void SkipCount() {
        if (!_countingFree) {
            var betLevel = "x" + Game.Instance.CurrentBet;
            // Jumps straight to the final amount from the odds sheet tier for the current result
            // and bet. The free path also signals that collection is finished.
            _counter.Text = ((int)OddsEngine.Instance.OddsSheet.Element("tier" + Game.Instance.Result).Element("values").Element(betLevel)).ToString("N0");
            _currentCount = (int)OddsEngine.Instance.OddsSheet.Element("tier" + Game.Instance.Result).Element("values").Element(betLevel);
        } else {
            _counter.Text = Game.Instance.GetFreeCreditAmount().ToString("N0");
            _currentCount = Game.Instance.GetFreeCreditAmount();
            Game.Instance.FinishedCollection();
        }
    }

	private IEnumerator CountPoints() {

        // Activate the collect button
        GetComponentInChildren<UIButton>().controlIsEnabled = true;

        // Hide the swipeoff sheet
        sheet.gameObject.SetActive(false);

        // Wait a bit
        yield return new WaitForSeconds(0.75f);

		// Determine target to count to
		var lvl = "x" + Game.Instance.CurrentBet;
		var target = (int)OddsEngine.Instance.OddsSheet.Element("tier" + Game.Instance.Result).Element("values").Element(lvl);

		// Play the sound
		var countingSound = AudioController.Play("CountPoints");
        
        // If we dont wait for a frame, the particles arent playing (spawning?)
        yield return null;
        _coins.Play();

        // Show the counter
		GetComponent<Renderer>().enabled = true;

        // Get the current
        var totalPoints = int.Parse(_prizePoints.Text, System.Globalization.NumberStyles.AllowThousands);
        _currentCount = 0;

		StartCoroutine(Sparkle());

		// Start timing things to accelerate the counter
		while (_currentCount < target) {
			ManagePitch(countingSound);

            // Near the end the count moves by 1 so it lands exactly on target. Otherwise it steps
            // by 10, which still leaves at least 10 to go.
            if (target - _currentCount < 20) {
              _currentCount += 1;
            } else {
              _currentCount += 10;
            }



			var values = OddsEngine.Instance.OddsSheet;
			// Each extra tier jump of one-tenth of that tier's payout applies only while more than
			// half of it remains. The count must also already exceed twice that payout, so large
			// wins speed up. Since a jump is smaller than the remainder it needs, target is never
			// passed.
			if (target - _currentCount > (int)values.Element("tier2").Element("values").Element(lvl) / 2 &&
				_currentCount > (int)values.Element("tier2").Element("values").Element(lvl) * 2) {
				_currentCount += (int)values.Element("tier2").Element("values").Element(lvl) / 10;
			}
			if (target - _currentCount > (int)values.Element("tier4").Element("values").Element(lvl) / 2 &&
				_currentCount > (int)values.Element("tier4").Element("values").Element(lvl) * 2) {
				_currentCount += (int)values.Element("tier4").Element("values").Element(lvl) / 10;
			}
			if (target - _currentCount > (int)values.Element("tier6").Element("values").Element(lvl) / 2 &&
				_currentCount > (int)values.Element("tier6").Element("values").Element(lvl) * 2) {
				_currentCount += (int)values.Element("tier6").Element("values").Element(lvl) / 10;
			}
			if (target - _currentCount > (int)values.Element("tier8").Element("values").Element(lvl) / 2 &&
				_currentCount > (int)values.Element("tier8").Element("values").Element(lvl) * 2) {
				_currentCount += (int)values.Element("tier8").Element("values").Element(lvl) / 10;
			}
			if (target - _currentCount > (int)values.Element("tier10").Element("values").Element(lvl) / 2 &&
				_currentCount > (int)values.Element("tier10").Element("values").Element(lvl) * 2) {
				_currentCount += (int)values.Element("tier10").Element("values").Element(lvl) / 10;
			}


            _icon.RotateAroundLocal(new Vector3(0f, 1f, 0f), 0.1f);

			// Set the text
            _counter.Text = _currentCount.ToString("N0");
            _prizePoints.Text = (totalPoints + _currentCount).ToString("N0");

			// Hide the swipe reminder
			SwipeReminder.Instance.HideReminder();

			// Wait a bit
			yield return new WaitForSeconds(Game.TargetFrameTime);
		}

        // Stop current particle system(s)
        _coins.Stop();
        _fire.Stop();

		// Play the completion sound
		var completionSound = AudioController.Play("CountFinish");
		completionSound.audio.pitch = countingSound.audio.pitch;

        // Tiki idle
        Tiki.Instance.ChooseIdle();

        // Set the user's credits
        PlayerPrefs.SetInt("UserCredits", PlayerPrefs.GetInt("UserCredits") + target);
        _prizePoints.Text = PlayerPrefs.GetInt("UserCredits").ToString("N0");

        // Reset icon
        iTween.RotateTo(_icon.gameObject, new Vector3(0f, -22.5f, 0f), 1f);

        // Destory all particle stuffs
        PoolManager.Pools["Particles"].DespawnAll();

		// Stop sounds
		AudioController.Stop("CountPoints");
		AudioController.Stop("FlameLoop");

		// Whoa
		iTween.PunchScale(gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.75f));
		AudioController.Play("PointCountFinish");

		// Wait a bit
		yield return new WaitForSeconds(1f);
		iTween.Stop(gameObject);
		RemoveInterruption();

		// Fade out
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", _fadeTime, "includechildren", false));
		yield return new WaitForSeconds(_fadeTime);
		// Restores alpha instantly so the next count starts visible. The renderer is hidden just
		// after.
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0, "includechildren", false));

		// Clean up
		_sparkling = false;
		GetComponent<Renderer>().enabled = false;
		Reacting = false;
		_onFire = false;

        // Restore swipeoff sheet
        sheet.gameObject.SetActive(true);

        // Hide the collect button
        GetComponentInChildren<UIButton>().controlIsEnabled = false;
	}

    private bool _countingFree;
    public IEnumerator CountFreePoints() {
        _countingFree = true;
        // Activate the collect button
        GetComponentInChildren<UIButton>().controlIsEnabled = true;
        // Hide the swipeoff sheet
        sheet.gameObject.SetActive(false);
        // Wait a bit
        yield return new WaitForSeconds(0.75f);

		// Determine target to count to
        int target = Game.Instance.GetFreeCreditAmount();

		// Play the sound
		var countingSound = AudioController.Play("CountPoints");
        
        // If we dont wait for a frame, the particles arent playing (spawning?)
        yield return null;
        _coins.Play();

        // Show the counter
		GetComponent<Renderer>().enabled = true;

        // Get the current
        var totalPoints = int.Parse(_prizePoints.Text, System.Globalization.NumberStyles.AllowThousands);
        _currentCount = 0;

		StartCoroutine(Sparkle());

		// Start timing things to accelerate the counter
		while (_currentCount < target) {
			ManagePitch(countingSound);

            // Steps are 10 near the end and 100 otherwise.
            if (target - _currentCount < 100) {
              _currentCount += 10;
            } else {
              _currentCount += 100;
            }

            _icon.RotateAroundLocal(new Vector3(0f, 1f, 0f), 0.1f);

			// Set the text
            _counter.Text = _currentCount.ToString("N0");
            _prizePoints.Text = (totalPoints + _currentCount).ToString("N0");

			// Hide the swipe reminder
			SwipeReminder.Instance.HideReminder();

			// Wait a bit
			yield return new WaitForSeconds(Game.TargetFrameTime);
		}

        // Stop current particle system(s)
        _coins.Stop();
        _fire.Stop();

		// Play the completion sound
		var completionSound = AudioController.Play("CountFinish");
		completionSound.audio.pitch = countingSound.audio.pitch;

        // Tiki idle
        Tiki.Instance.ChooseIdle();

        // Set the user's credits
        PlayerPrefs.SetInt("UserCredits", PlayerPrefs.GetInt("UserCredits") + target);
        _prizePoints.Text = PlayerPrefs.GetInt("UserCredits").ToString("N0");

        // Reset icon
        iTween.RotateTo(_icon.gameObject, new Vector3(0f, -22.5f, 0f), 1f);

        // Destory all particle stuffs
        PoolManager.Pools["Particles"].DespawnAll();

		// Stop sounds
		AudioController.Stop("CountPoints");
		AudioController.Stop("FlameLoop");

		// Whoa
		iTween.PunchScale(gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.75f));
		AudioController.Play("PointCountFinish");

		// Wait a bit
		yield return new WaitForSeconds(1f);
		iTween.Stop(gameObject);
		RemoveInterruption();

		// Fade out
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", _fadeTime, "includechildren", false));
		yield return new WaitForSeconds(_fadeTime);
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0, "includechildren", false));

		// Clean up
		_sparkling = false;
		GetComponent<Renderer>().enabled = false;
		Reacting = false;
		_onFire = false;

        // Restore swipeoff sheet
        sheet.gameObject.SetActive(true);

        // Hide the collect button
        GetComponentInChildren<UIButton>().controlIsEnabled = false;
        _countingFree = false;
        Game.Instance.FinishedCollection();
        Game.Instance.ManageBetLimit();
	}

	private void ManagePitch(AudioObject countingSound) {
		// Pitch is 1 at a count of 0 and 1.5 at a count of 5000, then rises towards 2 as the count
		// grows.
		countingSound.audio.pitch = ((2f * _currentCount) + 5000f) / ((_currentCount) + 5000);
	}

	private IEnumerator Sparkle() {
        // Get the bet level and determine the limit to start particles after
        string lvl = "x" + Game.Instance.CurrentBet;
		_sparkling = true;
		while (_sparkling) {

			// Spark particles spawn only while the count lies between 250 and the tier7 payout for
			// this bet.
			if (_currentCount > 250 && _currentCount < (int)OddsEngine.Instance.OddsSheet.Element("tier7").Element("values").Element(lvl)) {
				var spawnPoint = new Vector3(Random.Range(-45f, 45f), transform.position.y + Random.Range(-15f, 10f), transform.position.z - 100f);
                spawnPoint += new Vector3(transform.position.x, 0f, 0f); // Moves with the counter on X axis
                PoolManager.Pools["Particles"].Spawn(PoolManager.Pools["Particles"].prefabs["Counting"].particleSystem, spawnPoint, transform.rotation);
			}

			// _onFire makes the fire, sounds, camera shake and vibration fire once per count. It
			// is cleared at the end of the count.
			if (_currentCount > (int)OddsEngine.Instance.OddsSheet.Element("tier7").Element("values").Element(lvl) && !_onFire) {
				_onFire = true;
				_fire.Play();
				AudioController.Play("FlameOn");
				AudioController.Play("FlameLoop");
				iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.25, "y", 0.25, "time", 0.75f));
				Handheld.Vibrate();
			}

			yield return new WaitForSeconds(Game.TargetFrameTime);
		}
	}
}
