/*
 * Base for games that reveal items from containers and react to them. Each game adds itself to
 * Game.Instance.ReactingGames in Start; EnableGame gives one game focus by setting it IDLE and
 * every other listed game NOT_IN_FOCUS, while DisableGame drops focus and waits for the transition
 * away. Interact counts toward InteractionsNeeded, RevealItem swaps in the real item and keeps
 * Game.Instance.IsChain up to date, and ChooseParticles picks effects from the reveal history,
 * chain state and result. HandleResult and HandleError are empty virtual hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
using Newtonsoft.Json.Linq;

/// <summary>
/// The focus of a ReactingGame is to reveal items and, depending on the type of game,
/// interact with them.
/// </summary>
public class ReactingGame : MonoBehaviour
{
	public enum GameState
	{
		IDLE,
		REACTING,
		NOT_IN_FOCUS,
		PENDING
	}

	/// <summary>
	/// ShellButton and ShellButton3D respond only while some game is IDLE.
	/// </summary>
	public GameState State = GameState.NOT_IN_FOCUS;
	/// <summary>
	/// With the base value 0, Interact never sets GameCompleted, because the count is at least 1
	/// once incremented.
	/// </summary>
	public virtual int InteractionsNeeded { get { return 0; } }
	public int Interactions { get; protected set; }

	public PrefabsDict ItemsDict { get; protected set; }
	public SpawnPool ItemsPool { get; protected set; }
	public List<Reactor> Reactors = new List<Reactor>();
	/// <summary>
	/// Items in reveal order; RevealItem reads the last two for chain checks and SpawnMultiParticle
	/// places effects at the first ones.
	/// </summary>
	public List<Item> Revealed = new List<Item>();
	public bool GameCompleted;
	/// <summary>
	/// Raised and lowered by reactors marked IsInterruption; WaitForInterruptions waits for it to
	/// fall to zero.
	/// </summary>
	public int Interuptions;

	protected virtual void Start() 
	{
		State = GameState.NOT_IN_FOCUS;
		
		Game.Instance.ReactingGames.Add(this);
	}

	/// <summary>
	/// Enables the game to begin
	/// </summary>
	public virtual void EnableGame()
	{
		// Already focused: returning here avoids restarting the transition and resetting progress.
		if(State == GameState.IDLE)
			return;
		
		SwipeReminder.Instance.HideReminder();
		
		Game.Instance.ResetChain();
		
		GameCompleted = false;
		Interactions = 0;
		
		StartCoroutine(Tiki.Instance.TransitionIn(gameObject.name));
		
		State = GameState.IDLE;

		foreach (ReactingGame game in Game.Instance.ReactingGames.Where(g => g != this))
			game.State = GameState.NOT_IN_FOCUS;

		Tiki.Instance.ChooseIdle();
	}

	/// <summary>
	/// Disables the game for the time being.
	/// </summary>
	public virtual IEnumerator DisableGame()
	{
		SwipeReminder.Instance.HideReminder();
		
		State = GameState.NOT_IN_FOCUS;

		GameCompleted = false;
		Interactions = 0;

		// Callers that yield on this coroutine resume only after the transition away ends.
		yield return StartCoroutine(Tiki.Instance.TransitionAway());
	}

	public virtual void Interact()
	{
		State = GameState.REACTING;

		Interactions++;
		
		// Equality rather than >= sets completion once, when the count reaches the target; it
		// stays true until EnableGame or DisableGame resets it.
		if (Interactions == InteractionsNeeded)
			GameCompleted = true;
	}

	public virtual IEnumerator RevealItem(ItemContainer container)
	{
		// Waits one frame before the swap.
		yield return null;
		
		container.SpawnedItem = container.ContainedItem.Swap(ItemsPool, ItemsDict);
		Revealed.Add(container.ContainedItem);
		
		if(Game.Instance.IsChain && Revealed.Count >= 2)
		{
			// The chain holds only if the two latest items share an index or the latest has index
			// 0, e.g. 3 then 3, or 3 then 0, keeps it while 0 then 3 breaks it; once false, this
			// line never sets it true again.
			Game.Instance.IsChain = Revealed[Revealed.Count-2].ItemIndex == Revealed[Revealed.Count-1].ItemIndex || Revealed[Revealed.Count-1].ItemIndex == 0;
		}
	}

	public virtual void HandleResult()
	{
	}
	
	protected IEnumerator WaitForInterruptions()
	{
		// Resumes on the first frame the count is zero or below.
		while(Interuptions > 0)
			yield return null;
	}
	
	protected void ChooseParticles(Item item)
	{
		int tier = Game.Instance.GetTier(item.ItemIndex);
		
		Vector3 pos = new Vector3(item.transform.position.x, item.transform.position.y, item.transform.position.z);
		// Tier 6 items get a Match3 effect keyed by the tier of the entry's win_id, even when the
		// chain is broken.
		if(tier == 6)
			PoolManager.Pools["Particles"].Spawn(PoolManager.Pools["Particles"].prefabs["Match3" + 
				Game.Instance.GetTier(Game.Instance.EntryResults["win_id"].Value<int>()) ].particleSystem, pos, item.transform.rotation); 
		
		// All remaining effects are for chains only.
		if(!Game.Instance.IsChain)
			return;
		
		string key = string.Empty;
		//win
		if(Game.Instance.Result > 0)
		{
			//if first item is a wild do the wild
			if(Game.Instance.RevealedCount == 1 && tier == 5)
				SpawnMultiParticle(1, PoolManager.Pools["Particles"].prefabs["Wild"].particleSystem);
			else
			{
				// On a win the key uses the result's tier, e.g. the second reveal with a result of
				// tier 3 gives "Match23"; keys without a prefab are skipped.
				key = ("Match" + Game.Instance.RevealedCount) + Game.Instance.GetTier(Game.Instance.Result);

				if(PoolManager.Pools["Particles"].prefabs.ContainsKey(key))
					SpawnMultiParticle(Game.Instance.RevealedCount, PoolManager.Pools["Particles"].prefabs[key].particleSystem);
			}

			//god rays
			if(Game.Instance.RevealedCount == 2)
			{
				key = ("Godray" + Game.Instance.GetTier(Game.Instance.Result));
				
				if(PoolManager.Pools["Particles"].prefabs.ContainsKey(key))
					SpawnMultiParticle(2, PoolManager.Pools["Particles"].prefabs[key].particleSystem);
			}
		}
		else
		{
			//if first item is a wild do the wild
			if(Game.Instance.RevealedCount == 1 && tier == 5)
				SpawnMultiParticle(1, PoolManager.Pools["Particles"].prefabs["Wild"].particleSystem);
			else
			{
				if(Game.Instance.RevealedCount == 2 && tier == 5) //second item is a wild instead of first but we still need a match2
					key = ("Match" + Game.Instance.RevealedCount) + Game.Instance.GetTier(Revealed[0].ItemIndex);
				else
					key = ("Match" + Game.Instance.RevealedCount) + tier;

				if(PoolManager.Pools["Particles"].prefabs.ContainsKey(key))
					SpawnMultiParticle(Game.Instance.RevealedCount, PoolManager.Pools["Particles"].prefabs[key].particleSystem);
			}

			//god rays
			if(Game.Instance.RevealedCount == 2)
			{
				// On a loss the god ray tier comes from the first item unless it is tier 5, in
				// which case it comes from the second.
				key = ("Godray" + (Game.Instance.GetTier(Revealed[0].ItemIndex) != 5
					? Game.Instance.GetTier(Revealed[0].ItemIndex)
					: Game.Instance.GetTier(Revealed[1].ItemIndex)));

				if(PoolManager.Pools["Particles"].prefabs.ContainsKey(key))
					SpawnMultiParticle(2, PoolManager.Pools["Particles"].prefabs[key].particleSystem);
			}
		}
	}

	protected void SpawnMultiParticle(int count, ParticleSystem system)
	{
		// Spawns at the first count revealed items, 1 unit further along z, so Revealed must hold
		// at least count items.
		for(int i = 0; i < count; i++)
		{
			PoolManager.Pools["Particles"].Spawn(system, new Vector3(Revealed[i].transform.position.x, Revealed[i].transform.position.y, Revealed[i].transform.position.z + 1), 
				Quaternion.Euler(Vector3.zero));
		}
	}

	public virtual void HandleError()
	{
	}
}
