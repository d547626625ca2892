/*
 * Drives a fill meter whose level is the y offset of its own texture, and saves that level in
 * PlayerPrefs under "MeterProgress". Start restores the saved level and starts an endless scroll
 * that slides the texture sideways and reapplies the offset every frame time. React works out a
 * target from the slots game's interaction count, and Fill raises the saved level toward it in
 * steps of 0.002 while it tilts the particle emitters and pulses the crystal. A target of half or
 * more adds an interruption, then flashes the meter and charges the crystal, after which the
 * interruption is removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Meter : Reactor {
	private Transform _charge;
    private readonly Color _brightMeter = new Color(0.5f, 0f, 1f, 1f);
    private readonly Color _dimMeter = new Color(0.65f, 0.5f, 0.75f, 1f);
    private readonly Color _brightCrystal = new Color(1f, 1f, 1f, 1f);
    private readonly Color _dimCrystal = new Color(0.27f, 0.27f, 0.27f, 1f);
    [SerializeField] private Transform _crystal;
    [SerializeField] private Transform[] _particles;
    public Vector2 OffSet = new Vector2(0f, 0f);

	public static Meter Instance { get; private set; }

	#region MonoBehaviour

	private void Awake() {
		Instance = this;
	}

	protected override void Start() {
	    // Reset sets the saved level to zero, so the level is read before Reset restores the dim
	    // colours and is written back after it.
	    var amt = PlayerPrefs.GetFloat("MeterProgress");
		Reset();
        PlayerPrefs.SetFloat("MeterProgress", amt);
        this.OffSet.y = amt;
		base.Start();
        StartCoroutine(Scroll());
	}

    private IEnumerator Scroll() {
        while (true) {
            this.OffSet.x += 0.005f;
            // The horizontal scroll wraps back to 0 once it passes 1. OffSet.y, the fill level, is
            // applied together with it.
            if (this.OffSet.x > 1f) {
                this.OffSet.x = 0f;
            }
            renderer.material.SetTextureOffset("_MainTex", this.OffSet);
    	    yield return new WaitForSeconds(Game.TargetFrameTime);
        }
    }

	#endregion

	#region Reactor implementation

	public override void React() {
		base.React();

        SlotsGame game = (SlotsGame)Game.Instance.ReactingGames.Find(rg => rg.GetType() == typeof(SlotsGame));
		// The target is half the interaction ratio: 3 of 6 interactions gives 0.25, and a full
		// count gives 0.5, the threshold that Fill checks.
		StartCoroutine(Fill((game.Interactions * 1f) / (game.InteractionsNeeded * 1f) / 2));
	}

	private IEnumerator Fill(float target) {
		Debug.Log("Fill: " + target);

		// Start an interruption
		if (target >= 0.5) {
			AddInterruption();
		}
		AudioController.Play("MeterFill");

		// Add to the current meter
        var amt = PlayerPrefs.GetFloat("MeterProgress");

		foreach (Transform particle in _particles) {
    		particle.GetComponentInChildren<ParticleSystem>().Play();
		}
        // The estimated fill time is the number of steps times the frame time. From 0.1 to 0.3 is
        // 100 steps of 0.002, so the crystal brightens for 50 steps and dims for 50.
        StartCoroutine(PulseCrystal((target - PlayerPrefs.GetFloat("MeterProgress"))/0.002f*Game.TargetFrameTime));
		// amt climbs from the saved value and can pass target by up to one step. A target at or
		// below the saved level skips the loop entirely.
		while (PlayerPrefs.GetFloat("MeterProgress") < target) {
            amt += 0.002f;
            PlayerPrefs.SetFloat("MeterProgress", amt);
            this.OffSet.y = amt;
		    foreach (Transform particle in _particles) {
    		    // The emitters open outward as the level rises, at 15 degrees plus 145 per unit.
    		    // At 0.5 that is 87.5 degrees, made negative for the emitter named Left.
    		    particle.localRotation = particle.name == "Left" ? Quaternion.Euler(0f, -(amt*145f)-15f, 0f) : Quaternion.Euler(0f, (amt*145f)+15f, 0f);
		    }

            yield return new WaitForSeconds(Game.TargetFrameTime);
		}
		foreach (Transform particle in _particles) {
    		particle.GetComponentInChildren<ParticleSystem>().Stop();
		}

		if (target >= 0.5) {
            // Pull in the camera
            Camera.main.animation.Play("PushIn");
            StartCoroutine(ChargeCrystal());

            // Wait for the camera to pull in
            yield return new WaitForSeconds(4f);

			// ChargeCrystal also calls RemoveInterruption, so this only runs if the interruption
			// is still flagged.
			if (IsInterruption) {
				RemoveInterruption();
			}
		}
	}

    private IEnumerator PulseCrystal(float duration) {
		iTween.ColorTo(_crystal.gameObject, iTween.Hash("color", _brightCrystal, "time", duration / 2f, "easetype", "linear", 
											  	   "includechildren", false));
		yield return new WaitForSeconds(duration / 2f);
		iTween.ColorTo(_crystal.gameObject, iTween.Hash("color", _dimCrystal, "time", duration / 2f, "easetype", "linear", 
											  	    "includechildren", false));
    }

	private IEnumerator ChargeCrystal() {
		AudioController.Play("MinigameActivate");

        const float flashTime = 0.5f;
        float time = 0f;
        float lastEvent = 0f;
        while (time < flashTime) {
            time += Game.TargetFrameTime;
            // The meter colour toggles once more than four frame times have passed since the last
            // toggle. A colour other than the dim one switches to dim.
            if (time - lastEvent > (Game.TargetFrameTime * 4f)) {
                renderer.material.color = (renderer.material.color == _dimMeter ? _brightMeter : _dimMeter);
                lastEvent = time;
            }
            yield return new WaitForSeconds(Game.TargetFrameTime);
        }
        renderer.material.color = _brightMeter;

		iTween.ColorTo(_crystal.gameObject, iTween.Hash("color", _brightCrystal, "time", 1, 
											      "includechildren", false));

		_crystal.transform.Find("Charge").particleSystem.Play();

		RemoveInterruption();
		yield return new WaitForSeconds(2f);

		_crystal.transform.Find("Charge").particleSystem.Stop();
	}

	#endregion


	/// <summary>
	/// Returns the meter and crystal to their dim colours, despawns every pooled particle, and sets
	/// both the displayed and the saved level to zero.
	/// </summary>
	public void Reset() {
        renderer.material.color = _dimMeter;
		_crystal.renderer.material.color = _dimCrystal;
        PoolManager.Pools["Particles"].DespawnAll();
        this.OffSet.y = 0;
        PlayerPrefs.SetFloat("MeterProgress", 0f);
	}
}
