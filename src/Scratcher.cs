/*
 * Runs a three-reveal scratch minigame whose door contents come from Game.Results.
 * Game.ChooseSymbolsScratcher fills Results and calls Prepare, which loads the point total, and
 * EnableGame resets the doors. Each door touch sets LastTouched, which calls Interact to reveal
 * the next symbol; symbol 13 shows points, split over two doors when two 13s were chosen. After
 * the third interaction FinishScratcher locks input and fills the unopened doors with random
 * symbols, then DisableGame hands control back to Slots.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class Scratcher : ReactingGame
{
    private MinigameDoor[] _doors;

    [SerializeField]
    private Transform _jackpotIndicator;

    private MinigameDoor _lastTouched;

    private int _amtRevealed;
    private int _amtTotal;

    public Scratcher(int amtTotal){
        _amtTotal = amtTotal;
    }

    /// <summary>
    /// Assigning a door runs Interact at once, so each touch reveals exactly that door.
    /// </summary>
    public MinigameDoor LastTouched
    {
        get { return _lastTouched; }
        set
        {
            _lastTouched = value;
            Interact();
        }
    }

    public override int InteractionsNeeded
    {
        get { return 3; }
    }

    protected override void Start()
    {
        base.Start();
        ItemsPool = PoolManager.Pools["Scratcher"];
        ItemsDict = ItemsPool.prefabs;
        _doors = gameObject.transform.GetComponentsInChildren<MinigameDoor>();
    }

    public void Prepare()
    {
        // Point total that the revealed 13 symbols must add up to.
        _amtTotal = (int)Game.Instance.EntryResults["increased_pts"];
    }

    #region Enable/Disable Game Utilities

    public override void EnableGame()
    {
        Game.Instance.InMinigame = true;
        // Points shown so far drop to zero and every door is re-enabled before the base enable.
        _amtRevealed = 0;
        foreach (var d in _doors)
        {
            d.Revealed = false;
            d.Button.controlIsEnabled = true;
        }
        base.EnableGame();
    }

    public override IEnumerator DisableGame()
    {
        yield return StartCoroutine(base.DisableGame());
        ((SlotsGame)Game.Instance.ReactingGames.Find(g => g.name == "Slots")).HaltSlots();
        Game.Instance.Transition(string.Format("From{0}", gameObject.name));
        // Slots is set to PENDING before the 5-second wait; door animations and scales are reset
        // after it, undoing FadeDoor's shrink to zero.
        Game.Instance.ReactingGames.Find(g => g.name == "Slots").State = ReactingGame.GameState.PENDING;
        yield return new WaitForSeconds(5f);
        foreach (var door in _doors)
        {
            door.gameObject.SampleAnimation(door.animation.clip, 0);
            door.Door.transform.localScale = Vector3.one;
        }
        ItemsPool.DespawnAll();
    }

    #endregion

    #region Logic Utilities

    public int GetItem()
    {
        // Uses the base class's interaction count as the index into Results, so it must stay
        // between 0 and 2.
        return Game.Instance.Results[Interactions];
    }

    #endregion

    #region Interactions

    public override void Interact()
    {
        // StartCoroutine runs RevealItem up to its first yield before base.Interact, so GetItem
        // reads the interaction count as it stood before the base handles this touch.
        StartCoroutine(RevealItem(LastTouched));
        base.Interact();

        if (GameCompleted)
            StartCoroutine(FinishScratcher());
    }

    public override void HandleResult()
    {
        base.HandleResult();
    }

    public override IEnumerator RevealItem(ItemContainer container)
    {
        container.Revealed = true;

        if (!GameCompleted)
            container.ContainedItem.ItemIndex = GetItem();

        yield return StartCoroutine(base.RevealItem(container));

        container.animation.Play();

        if (container.ContainedItem.ItemIndex == 13)
        {
            int pts;

            // On the first points reveal with two 13s, a random entry of the comma-separated split
            // list for the total is shown; otherwise the rest is shown. Example: total 500, first
            // door shows 200, second shows 500 - 200 = 300.
            if (_amtRevealed == 0 &&
                Game.Instance.Results.Count(i => i == 13) > 1)
            {
                var possibles = Game.Instance.ScratcherSplits.Element("v" + _amtTotal).Value.Split(',');
                pts = int.Parse(possibles[Random.Range(0, possibles.Count() - 1)]);
            }
            else
            {
                pts = _amtTotal - _amtRevealed;
            }

            container.SpawnedItem.GetComponentInChildren<SpriteText>().Text = pts.ToString();

            _amtRevealed += pts;
        }

        // Waits out the open animation before particles and the top bar refresh.
        yield return new WaitForSeconds(container.animation.clip.length);
        ChooseParticles(container.ContainedItem);
        UITopBar.Instance.UpdateDisplay();
    }

    #endregion

    #region Helper Coroutines

    private void FadeDoor(ItemContainer container)
    {
        // Replaces the contained item with a pooled object, then shrinks the door to zero over 1
        // second.
        container.SpawnedItem = container.ContainedItem.Swap(ItemsPool, ItemsDict);

        iTween.ScaleTo(container.Door, Vector3.zero, 1f);
        PoolManager.Pools["Particles"].Spawn(PoolManager.Pools["Particles"].prefabs["Fade"].particleSystem, 
            container.transform.position, container.transform.rotation);
    }

    private IEnumerator FinishScratcher()
    {
        // Disable all input so the user doesn't fuck up the transition
        foreach (var door in _doors)
            door.Button.controlIsEnabled = false;

        // Transition
        foreach (var r in Reactors)
            r.React();

        yield return StartCoroutine(WaitForInterruptions());

        var unopenedDoors = _doors.Where(d => !d.Revealed);
        // Materialises the lazy query once so both loops act on the same doors.
        var minigameDoors = unopenedDoors as MinigameDoor[] ?? unopenedDoors.ToArray();
        foreach (var d in minigameDoors)
            d.Button.controlIsEnabled = false;

        yield return new WaitForSeconds(1f);

        AudioController.Play("MinigameReveal");
        foreach (var door in minigameDoors)
        {
            // Unopened doors get random symbols 0 to 11, never the points symbol 13.
            door.ContainedItem.ItemIndex = Random.Range(0, 12);
            FadeDoor(door);
        }

        yield return StartCoroutine(TransitionalReaction());

        foreach (var door in _doors)
            door.Revealed = false;

        StartCoroutine(DisableGame());
    }

    private IEnumerator TransitionalReaction()
    {
        yield return null;
        // Clears the interruption flag one frame after the fade-out begins.
        Tiki.Instance.IsInterruption = false;
    }

    #endregion
}
