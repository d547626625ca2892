/*
 * Animates the character that reacts to slot play, choosing clips by name from what the slots game
 * has revealed and whether a minigame is running. Awake records every clip name. Animate uses that
 * list to fall back to an idle clip when a built name is missing, and VarietyCount uses it to pick
 * a numbered variant. The character parents itself to entries of AttachPoints and tweens into
 * place: TransitionAway moves it to the camera's point and then plays its transform clip, while
 * TransitionIn moves it to a named block. Animate removes the interruption once its clip has
 * played.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
 
public class Tiki : Reactor {
	private const float TransitionTime = 1f;
	public static Tiki Instance { get; private set; }

    [HideInInspector]
    public List<AttachPoint> AttachPoints;
    private List<string> _animations;

	#region MonoBehaviour

	private void Awake() {
		Instance = this;
        AttachPoints = new List<AttachPoint>();
        _animations = new List<string>();
        foreach (AnimationState state in animation) {
            _animations.Add(state.name);
        }
	}

	protected override void Start() {
		base.Start();

        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize() {
        // Waits one frame so that AttachPoints, created empty in Awake, can be filled. First
        // throws if no point's parent is named Main Camera.
        yield return null;
        var attachPoint = AttachPoints.First(p => p.transform.parent.name == "Main Camera").transform;
        transform.parent = attachPoint;
        transform.localPosition = new Vector3(-5f, 0f, 0f);
    }

	#endregion

	#region Reactor implementation

	public override void React() {
		base.React();
		var animation = string.Empty;
        string animationSet;

        int tier;
        if (!Game.Instance.InMinigame) {
            // Determine an animation
            var game = Game.Instance.ReactingGames.Find(g => g.gameObject.name == "Slots");
            if (Game.Instance.RevealedCount > 0) {
                // Uses the tier of the latest revealed item. When two items are revealed and the
                // second is tier 0, the first item's tier is used instead.
                tier =Game.Instance.GetTier(game.Revealed[Game.Instance.RevealedCount - 1].ItemIndex);
                if (Game.Instance.RevealedCount==2 && tier == 0) {
                    tier =Game.Instance.GetTier(game.Revealed[0].ItemIndex);
                }
            } else {
                tier = 0;
            }

            if (Game.Instance.RevealedCount == 0) {
                animationSet = string.Format("ReelSpin{0}", GetMood());
                animation = string.Format("{0}{1}", animationSet, VarietyCount(animationSet));
            } else if (Game.Instance.IsChain) {
                // The name is built from the count and the tier: two items revealed at tier 3
                // gives Match23Good plus a variant number such as 1.
                animationSet = string.Format("Match{0}{1}Good", Game.Instance.RevealedCount, tier);
                animation = string.Format("{0}{1}", animationSet, VarietyCount(animationSet));
            } else if (Game.Instance.RevealedCount == 3) {
                // A result other than 1 or 0, or one or two reveals without a chain, leaves the
                // name empty, and Animate then plays idle unless the override below applies.
                switch (Game.Instance.Result) {
                // Free token
                case 1:
                    animation = string.Format("FreeToken{0}", GetMood());
                    break;
                // Potential loss
                case 0:
                    // A loss only gets a clip when the first two results match or one of them is
                    // 0. Its tier comes from the first non-zero result.
                    if (Game.Instance.Results[0] == Game.Instance.Results[1] || Game.Instance.Results[0] == 0 || Game.Instance.Results[1] == 0) {
                        animationSet = string.Format("Lose{0}", GetMood());
                        animationSet += Game.Instance.Results[0] != 0 ? Game.Instance.GetTier(Game.Instance.Results[0]) : Game.Instance.GetTier(Game.Instance.Results[1]);
                        animation = string.Format("{0}{1}", animationSet, VarietyCount(animationSet));
                    }
                    break;
                }
            }

		// In minigame
        } else{

			// In a minigame the tier comes from the overall result. Tier 1 maps to the free token
			// clip, which has no variant number.
			tier = Game.Instance.GetTier(Game.Instance.Result);
			  
            if (tier == 1) {
                animation = string.Format("FreeToken{0}", GetMood());
            } else {				 
                animationSet = string.Format("Win{0}{1}", tier, GetMood());
                animation = string.Format("{0}{1}", animationSet, VarietyCount(animationSet));
            }
        }
       

		// Overrides any earlier choice when exactly one item is revealed and its item index is 0.
		if(Game.Instance.ReactingGames.Find(g => g.gameObject.name == "Slots").Revealed.Count > 0 && Game.Instance.RevealedCount == 1){
			if(Game.Instance.ReactingGames.Find(g => g.gameObject.name == "Slots").Revealed[0].ItemIndex == 0 ){
				animation = "WildAppearGood1";
			}
			
		}

		StartCoroutine(Animate(animation));
	}

	private IEnumerator Animate(string animToPlay) {
        // If the animation doesn't exist, fallback to Idle
        if (!_animations.Contains(animToPlay)) {
            ChooseIdle();
            yield break;
        }
		animation.CrossFade(animToPlay);
		// Waits the clip's full length before the follow-up crossfade and the interruption
		// removal.
		yield return new WaitForSeconds(animation.GetClip(animToPlay).length);

		// 32 and 33 only go half way so we can make them simultaneous with the reel so they animate clear to idle/strum
		if(animToPlay.Contains("Match32") || animToPlay.Contains("Match33")){
			animation.CrossFade("Match31Good1");
		}

		// End our interruption if we have one
		if (IsInterruption) {
			RemoveInterruption();
		}
	}

	#endregion


    public IEnumerator TransitionAway() {
        // Transform to the UIMainBlock
        var attachPoint = AttachPoints.First(p => p.transform.parent.name == "Main Camera").transform;
        transform.parent = attachPoint;
        iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", TransitionTime, "easetype", "linear", 
											  	   "islocal", true));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", Vector3.zero, "time", TransitionTime, "easetype", "linear", 
											  	    "islocal", true));

		yield return new WaitForSeconds(TransitionTime);

		// StartCoroutine does not wait, so TransitionAway ends as soon as Transform begins.
		StartCoroutine(Transform());
	}

	public IEnumerator TransitionIn(string targetName) {
        // Transform to the attach point
        var attachPoint = AttachPoints.First(p => p.transform.parent.name.Replace("UIMainBlock", string.Empty) == targetName).transform;
        transform.parent = attachPoint;
        ChooseIdle();
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", TransitionTime, "easetype", "linear", 
											  	   "islocal", true));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", Vector3.zero, "time", TransitionTime, "easetype", "linear", 
											  	    "islocal", true));

		yield return new WaitForSeconds(TransitionTime);

		// Idle
		ChooseIdle();
	}

    public IEnumerator Transform() {
		// Sound
		AudioController.Play("CharacterTransform", 1f, Game.Instance.InMinigame ? 2f : 1f);
		// Plays TransformToGood1 in a minigame and TransformToEvil1 otherwise, the opposite of
		// what GetMood returns.
		animation.CrossFade(string.Format("TransformTo{0}1", Game.Instance.InMinigame ? "Good" : "Evil"));

		// Waits the length of the component's default clip, which is not necessarily the transform
		// clip.
		yield return new WaitForSeconds(animation.clip.length);
    }

	public void ChooseIdle() {
		// The variant count uses every clip whose name contains IdleGood or IdleEvil, depending on
		// the mood.
		animation.CrossFade(string.Format("Idle{0}{1}", GetMood(), VarietyCount(string.Format("Idle{0}", GetMood()))));
	}

	private int VarietyCount(string set) {
		// Clips are numbered from 1, so with three matching clips the result is 1, 2 or 3. Any
		// name that contains the set string counts towards the total.
		return Random.Range(1, _animations.Count(a => a.Contains(set)) + 1);
	}

	private string GetMood() {
		// The mood string forms part of most of the clip names built above.
		return Game.Instance.InMinigame ? "Evil" : "Good";
	}
}
