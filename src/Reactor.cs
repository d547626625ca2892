using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for all reactors. Reactors are building blocks for making a game in its
/// essence. Each reactor registers to its relevent game.
/// </summary>
public class Reactor : MonoBehaviour
{
	public ReactingGame AssociatedGame;
	public bool IsInterruption;
	
	protected bool Reacting;

	protected virtual void Start()
	{
		StartCoroutine(Register());
	}
	/// <summary>
	/// Registers this reactor to its game. Without an assigned game it registers
	/// to every game, so its safe not to assign it.
	/// </summary>
	private IEnumerator Register()
	{
		// The one-frame wait lets every ReactingGame's Start add itself to
		// Game.Instance.ReactingGames first.
		yield return null;
		
		if(AssociatedGame != null)
		{
			AssociatedGame.Reactors.Add(this);
		}
		else
		{
			foreach(ReactingGame game in Game.Instance.ReactingGames)
			{
				game.Reactors.Add(this);
			}
		}
	}
	
	protected void AddInterruption()
	{
		if(!IsInterruption)
			return;

		// The counter is shared by all games, so each add needs a matching remove or
		// WaitForInterruptions never ends.
		foreach(ReactingGame game in Game.Instance.ReactingGames)
			game.Interuptions++;
	}
	
	protected void RemoveInterruption()
	{
		if(!IsInterruption)
			return;

		foreach(ReactingGame game in Game.Instance.ReactingGames)
			game.Interuptions--;
	}

	public virtual void React () 
	{
		if(!Reacting)
		{
			Reacting = true;
		}
		
		// This runs on every React call, not only the first.
		AddInterruption();
	}
}
