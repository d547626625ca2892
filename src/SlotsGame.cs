/*
 * Runs the slot machine game. Interact calls Spin, which charges the bet in PlayerPrefs credits,
 * starts every reel and asks Game for a result. HandleResult then runs ResolveSpin, which stops
 * the reels one at a time against Game.Results while tracking whether the symbols still chain. It
 * then either runs the reactors and returns to IDLE, or, once the game is completed, plays
 * lightning, fills the meter and moves to a random minigame. Running short of credits stamps a
 * time in "OutOfTokens" and starts Game's free-token wait.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class SlotsGame : ReactingGame
{
//A reference to the slot machine reels attached to this gameobject
	[SerializeField]
	Reel[] _reels;

//A reference to the slot's lightning effect particle system
	[SerializeField]
	ParticleSystem[] _lightning;

	/// <summary>
	/// The number of interactions needed is 200 in the editor and 10 in a player build.
	/// </summary>
	public override int InteractionsNeeded { get { return Application.isEditor ? 200 : 10; } }
	public int Direction { get; set; }

	protected override void Start()
	{
		base.Start();
		// The item pool and prefab lookup come from the "Slots" pool once base.Start has run.
		ItemsPool = PoolManager.Pools["Slots"];
		ItemsDict = ItemsPool.prefabs;
	}

	public override void EnableGame()
	{
		Game.Instance.InMinigame = false;
		// Only reactors whose exact runtime type is Meter are matched; subclasses of Meter are
		// skipped.
		foreach(Reactor reactor in Reactors.Where(r => r.GetType() == typeof(Meter)))
		{
			// Meters are reset only when the Slots game is PENDING. DisableGame sets that state
			// for a minigame it enters.
			if(Game.Instance.ReactingGames.Find(g => g.name == "Slots").State == ReactingGame.GameState.PENDING) ((Meter)reactor).Reset();
		}

		// Bet limits are applied before base.EnableGame runs.
		Game.Instance.ManageBetLimit();
		base.EnableGame();
	}

	public override IEnumerator DisableGame()
	{
		// The random minigame is chosen only after the base disable routine has finished.
		yield return StartCoroutine(base.DisableGame());

		// Random.Range with ints leaves out its maximum, so this yields "Minigame01" through
		// "Minigame04".
		string target = string.Format("Minigame0{0}", UnityEngine.Random.Range(1,5));
		Game.Instance.Transition("To" + target);
		// Marking the target minigame PENDING has it reset its meters when it is enabled.
		Game.Instance.ReactingGames.Find(g => g.name == target).State = GameState.PENDING;
	}

	/// <summary>
	/// Perform an immediate interaction for this minigame; used whenever this gameobject is tapped or swiped upon
	/// </summary>
	public override void Interact()
	{
		//If this game is not idle, then don't allow another interaction to occur
		if(State != GameState.IDLE) return;

		base.Interact();
		// base.Interact runs before Spin, which may still refuse the spin for lack of credits.
		Spin();
	}

//Aims all reels in the direction of a touch
	public void AimReels(Vector3 point)
	{
		foreach(Reel reel in _reels)
		{
			reel.AimAtFinger(point);
		}
	}

//Snaps all reels to center
	public void CenterReels()
	{
		foreach(Reel reel in _reels)
		{
			// Each reel snaps back to center, and the game then becomes IDLE.
			reel.SnapToCenter();
		}
		State = GameState.IDLE;
	}

	public void Spin()
	{
		// The cost comes from the odds sheet's "cost" element keyed by bet, e.g. CurrentBet 3
		// reads "x3". The spin goes ahead only if that cost is no more than the stored credits.
		if((int)OddsEngine.Instance.OddsSheet.Element("cost").Element(("x" + Game.Instance.CurrentBet)) <= PlayerPrefs.GetInt("UserCredits")) {

			AudioController.Play("SwipeSwoosh");

			// The revealed count is reset so StopReels can count this spin's reels from zero.
			Game.Instance.RevealedCount = 0;
			Tiki.Instance.React();

			// The cost is deducted from stored credits up front, and the top bar is refreshed from
			// the new total.
			PlayerPrefs.SetInt("UserCredits", PlayerPrefs.GetInt("UserCredits") - (int)OddsEngine.Instance.OddsSheet.Element("cost").Element(("x" + Game.Instance.CurrentBet)));
			UITopBar.Instance.CashplayCoins.Text = PlayerPrefs.GetInt("UserCredits").ToString("N0");

			foreach(Reel reel in _reels)
			{
				reel.StartSpin();
			}

			AudioController.Play("ReelSpinning");

			// The reels keep spinning until Game answers this request. That answer leads to
			// HandleResult or HandleError.
			Game.Instance.RequestResult();
		} else {
			// An empty "OutOfTokens" means no free-token wait is running. Only then is the current
			// time stored and the wait started, so repeated failed spins start it once.
			if(PlayerPrefs.GetString("OutOfTokens") == string.Empty) {
				Game.Instance.TimeToReward = 0f;
				PlayerPrefs.SetString("OutOfTokens", DateTime.Now.ToString());
				Game.Instance.StartCoroutine(Game.Instance.WaitForFreeTokens());
			}

			MessageManager.Instance.PopTokensMessage();

			// CenterReels sets IDLE as well, after snapping the reels back.
			State = GameState.IDLE;
			CenterReels();
		}
	}

	public override void HandleResult()
	{
		base.HandleResult();
		// The stop sequence runs as a coroutine, so HandleResult returns at once.
		StartCoroutine(ResolveSpin());
	}

	public override void HandleError()
	{
		Debug.LogWarning("SPIN HALTED");
		// All audio is stopped, then the slots theme is restarted if it is not already playing.
		AudioController.StopAll();
		if(!AudioController.IsPlaying("ThemeSlots")) AudioController.PlayMusic("ThemeSlots");
		HaltSlots();
	}

	public void HaltSlots()
	{
		AudioController.Stop("ReelSpinning");

		foreach(Reel reel in _reels)
		{
			reel.Halt();
		}

		// A game that is NOT_IN_FOCUS keeps that state. Any other state becomes IDLE.
		if(State != GameState.NOT_IN_FOCUS) State = GameState.IDLE;
	}

//The routine the game will follow once the logic has determined the result
	public IEnumerator ResolveSpin()
	{
		// Interruptions are cleared before the stop sequence so WaitForInterruptions sees only
		// this spin's.
		Interuptions = 0;

	//Stop the reels one-by-one
		yield return StartCoroutine(StopReels());

		if(!AudioController.IsPlaying("ThemeSlots")) AudioController.PlayMusic("ThemeSlots");

	//Initiate the reactions of the reactors
		if(!GameCompleted) {
			// When the game is not completed, reactors run and the game goes back to IDLE. When it
			// is completed, the transitional sequence runs instead and leaves the state to
			// DisableGame.
			yield return StartCoroutine(NormalReaction());

			State = GameState.IDLE;
			Game.Instance.ManageBetLimit();
		} else {
			yield return StartCoroutine(TransitionalReaction());
		}

		// After the spin the credits are checked against BetMultiplier. Falling below it with no
		// wait running starts a free-token wait.
		if(PlayerPrefs.GetString("OutOfTokens") == string.Empty && PlayerPrefs.GetInt("UserCredits") < Game.Instance.BetMultiplier) {
			Game.Instance.TimeToReward = 0f;
			PlayerPrefs.SetString("OutOfTokens", DateTime.Now.ToString());
			Game.Instance.StartCoroutine(Game.Instance.WaitForFreeTokens());
		}

	//Show the rating prompt
		AskForRating.Instance.CheckRating();
	}

	IEnumerator NormalReaction()
	{
		// ChainReaction runs alongside the reactors and is not awaited.
		if(Game.Instance.Result > 0) StartCoroutine(ChainReaction());
		foreach(Reactor reactor in Reactors)
		{
			reactor.React();
		}

		// The method finishes only once WaitForInterruptions completes.
		yield return StartCoroutine(WaitForInterruptions());
	}

	IEnumerator TransitionalReaction()
	{
		// The camera is shaken for two seconds while the lightning plays.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.25, "y", 0.25, "time", 2f));

		foreach(ParticleSystem lightning in _lightning)
		{
			lightning.Play();
			AudioController.Play("Thunder");

			// Each lightning system is started after a random gap of 0.2 to 0.5 seconds following
			// the previous one.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.5f));
		}

		// While IsInterruption is set, the meter's react is waited out as an interruption. It is
		// cleared after that wait.
		Meter.Instance.IsInterruption = true;
		yield return StartCoroutine(WaitForInterruptions());

		Meter.Instance.React();
		yield return StartCoroutine(WaitForInterruptions());
		Meter.Instance.IsInterruption = false;

		// DisableGame and the transition messages are started together, and neither is awaited.
		StartCoroutine(DisableGame());
		StartCoroutine(Game.Instance.ShowTransitionMessages());
	}

	IEnumerator ChainReaction()
	{
		int symbol = Game.Instance.Result;
		// A tier below 2 ends the routine with no effect, and tier 2 stops after the chain sound.
		// Only tier 3 and up shake the camera, and only a result above 10 vibrates the device.
		if(Game.Instance.GetTier(symbol) < 2) yield break;
		AudioController.Play("ChainReaction");

		if(Game.Instance.GetTier(symbol) < 3) yield break;
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.25, "y", 0.25, "time", 0.75f));
		yield return new WaitForSeconds(0.1f);

		if(Game.Instance.Result > 10) Handheld.Vibrate();
	}

	public IEnumerator StopReels()
	{
		// The chain is assumed unbroken at the start of each stop sequence. Any mismatched symbol
		// clears it.
		Game.Instance.IsChain = true;

		foreach(Reel reel in _reels)
		{
			// Each reel gets a 0.4 s stop, unless the exception below applies.
			reel.SpinTime = 0.4f;
			// Determine the count of the reel based on it's position in the array
			int reelIndex = Array.IndexOf(_reels,reel);
			int symbolIndex = Game.Instance.Results[reelIndex];

			// Adjust spin time of the third reel if the chain is still going and its symbol is above the first tier
			if(reelIndex == 2 && Game.Instance.IsChain && GetSymbolTier(symbolIndex) > 1) reel.SpinTime = 1.5f;

			// Reels stop strictly in order, because each one is awaited before the next.
			yield return StartCoroutine(reel.SpinToStop(symbolIndex));
			Game.Instance.RevealedCount++;

			AudioController.Play("ReelStop");
			int symbolTier = GetSymbolTier(symbolIndex);

			// The chain breaks when a symbol differs from an earlier one and neither symbol is
			// tier 5 (symbol 0). For example, [4,0,4] keeps the chain, while [4,0,6] breaks it
			// when the third reel is compared with the first.
			if(reelIndex != 0) {
				int previousSymbolIndex = Game.Instance.Results[reelIndex - 1];
				if(symbolIndex != previousSymbolIndex && symbolTier != 5 && GetSymbolTier(previousSymbolIndex) != 5) Game.Instance.IsChain = false;
				if(reelIndex == 2) {
					previousSymbolIndex = Game.Instance.Results[reelIndex - 2];
					if(symbolIndex != previousSymbolIndex && symbolTier != 5 && GetSymbolTier(previousSymbolIndex) != 5) Game.Instance.IsChain = false;
				}
			}

			Tiki.Instance.React();

			// The reel's audio is chosen after the chain check, so a reel that breaks the chain
			// plays nothing.
			ChooseReelAudio(reel.transform, symbolTier);
			// Particles are chosen from the base class's Revealed entry for this reel.
			ChooseParticles(Revealed[reelIndex]);
		}
		AudioController.Stop("ReelSpinning");

		// Music stays paused after ChooseReelAudio starts the anticipation sound. Once all reels
		// stop, that sound ends and the theme resumes.
		if(AudioController.IsMusicPaused()) {
			AudioController.Stop("Anticipation");
			if(!AudioController.IsPlaying("ThemeSlots")) AudioController.PlayMusic("ThemeSlots");
		}
	}

	int GetSymbolTier(int symbol)
	{
		// Symbols 1-3 are tier 1, 4-9 are tier 2, 10 is tier 3, 0 is tier 5, and anything else is
		// tier 0.
		switch (symbol) {
				case 1:
				case 2:
				case 3:
					return 1;
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					return 2;
				case 10:
					return 3;
				case 0:
					return 5;
				default:
					return 0;
			}
	}

	void ChooseReelAudio(Transform reel, int symbolTier)
	{
		// Nothing plays unless the symbols so far still chain.
		if(!Game.Instance.IsChain) return;

		switch (symbolTier) {
				case 1:
					// Substring(5) keeps the part of the reel's name after its first five
					// characters, which the cases compare with "1", "2" or "3". A name shorter
					// than five characters throws here.
					switch (reel.name.Substring(5)) {
						case "2":
							break;
						case "3":
							break;
						default:
							break;
					}
					break;
				case 2:
					switch (reel.name.Substring(5)) {
						case "2":
							// On the second reel of a tier 2 chain, music is paused and the
							// anticipation sound replaces the spin loop.
							AudioController.Play("ReelSecondMatch");
							AudioController.PauseMusic();
							AudioController.Play("Anticipation");
							AudioController.Stop("ReelSpinning");
							break;
						case "3":
							break;
						default:
							break;
					}
					break;
				case 3:
					switch (reel.name.Substring(5)) {
						case "1":
							AudioController.Play("ReelFirstMatch");
							break;
						case "2":
							AudioController.Play("ReelSecondMatch");
							AudioController.PauseMusic();
							AudioController.Play("Anticipation");
							AudioController.Stop("ReelSpinning");
							break;
						case "3":
							break;
						default:
							break;
					}
					break;
				// Tier 5 plays "Wild" on any reel.
				case 5:
					AudioController.Play("Wild");
					break;
				default:
					break;
			}
	}

	public IEnumerator SpecialSpin(string request)
	{
		// Direction is set to 1 and the revealed count is reset before the reels start.
		Direction = 1;
		Game.Instance.RevealedCount = 0;
		Tiki.Instance.React();

		// Calling base.Interact skips this class's idle check and Spin. This spin therefore takes
		// nothing from stored credits.
		base.Interact();
		Debug.Log("SPECIAL SPIN STARTED");

		// Only the top-bar text is lowered by one. It is parsed with thousands separators allowed
		// and written back with plain ToString, so "1,200" becomes "1199".
		UITopBar.Instance.CashplayCoins.Text = (Int32.Parse(UITopBar.Instance.CashplayCoins.Text, System.Globalization.NumberStyles.AllowThousands) - 1).ToString();

		foreach(Reel reel in _reels)
		{
			reel.StartSpin();
		}

		AudioController.Play("ReelSpinning");

		// The routine ends when Game's SpoofResult for this request finishes.
		yield return StartCoroutine(Game.Instance.SpoofResult(request));
	}
}
