/*
 * Drives one rotating slot reel whose six physical item slots are mapped onto a shuffled
 * twelve-entry symbol sequence. Awake builds the sequence, Initialize fills the six items once the
 * slots game can be found, and StartSpin followed by SpinToStop spins the reel and lands it on a
 * chosen symbol. The two coroutines share the state field: SpinToStop setting it to STOPPING is
 * what ends the Spin loop. CheckRotation runs after every rotation step and finger drag. It swaps
 * the item for the sector the current yaw falls in, and it flips Rotation between 0 and 1 on each
 * pass through 0 degrees, which picks the half of the sequence the items show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Reel : MonoBehaviour
{
    public List<ReelItem> Items;
    /// <summary>
    /// Each entry is {symbol, target yaw}; the symbols form a random permutation of 0 to 11.
    /// </summary>
    public List<int[]> Sequence = new List<int[]>(); 
    /// <summary>
    /// Revolution parity, 0 or 1. ReelItem adds Rotation*6 to its slot index to pick its Sequence
    /// entry, so this chooses which half of Sequence is on show.
    /// </summary>
    public int Rotation;

    private SlotsGame _game;

    private float _spinRate;
    private State _state;

    /// <summary>
    /// Set on entering the sector around 0 degrees and cleared in the 30 to 90 sector, so Rotation
    /// flips once per pass rather than on every frame.
    /// </summary>
    private bool counted;

    private int _symbolRotation;

    #region Enums

    private enum State
    {
        IDLE = 0,
        SPINNING,
        STOPPING
    }

    /// <summary>
    /// Target yaws 60 degrees apart; values of 360 and above belong to the second revolution.
    /// </summary>
    private enum SymbolRotation
    {
        ZERO = 0,
        ONE = 60,
        TWO = 120,
        THREE = 180,
        FOUR = 240,
        FIVE = 300,
        SIX = 360,
        SEVEN = 420,
        EIGHT = 480,
        NINE = 540,
        TEN = 600,
        ELEVEN = 660
    }

    #endregion
    

    public float SpinTime { get; set; }

    private void Awake()
    {
        SpinTime = 0.4f;

        var list = new List<int>();
        for (var i = 0; i < 12; i++)
        {
            // Rerolls until the value is unused, which yields a shuffle of 0 to 11.
            var pick = UnityEngine.Random.Range(0, 12);
            while (list.Contains(pick))
            {
                pick = UnityEngine.Random.Range(0, 12);
            }
            list.Add(pick);
            // Enum values come back sorted, so entry i gets (i-1)*60 degrees and entry 0 wraps to
            // 660; for example, entry 7 targets 360.
            Sequence.Add(new[] { pick, (int)Enum.GetValues(typeof(SymbolRotation)).GetValue((i-1) < 0 ? 11 : (i-1))});
        }
    }

    private void Start()
    {
        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        // Waits one frame so Game.Instance and its games exist before the lookup.
        yield return null;
        _game = (SlotsGame) Game.Instance.ReactingGames.First(g => g.GetType() == typeof (SlotsGame));

        // Only the first six entries are shown at start, matching Rotation 0.
        for (var i = 0; i < 6; i++)
        {
            Items[i].ItemIndex = Sequence[i][0];
            Items[i].Swap(_game.ItemsPool, _game.ItemsDict);
        }
    }

    public void StartSpin()
    {
        StartCoroutine(Spin());
    }

    private IEnumerator Spin()
    {
        // A second StartSpin while the reel is already spinning does nothing.
        if (_state == State.SPINNING) yield break;

        _state = State.SPINNING;
        // Per-step turn amount, fixed for this spin; SpinToStop also uses it as a stop tolerance.
        _spinRate = UnityEngine.Random.Range(0.2f, 0.25f);
        // Loops until SpinToStop or Halt changes the state.
        while (_state == State.SPINNING)
        {
            UpdateRotation();
            yield return new WaitForSeconds(Game.TargetFrameTime);
        }
    }

    public IEnumerator SpinToStop(int index)
    {

        _state = State.STOPPING;

        // index must be a symbol from 0 to 11, or First throws.
        var itemsel = (_game.GameCompleted) ? Sequence.First(i => i[0] == 2) : Sequence.First(i => i[0] == index);
        _symbolRotation = itemsel[1];

        
        var time = 0f;
        // Keeps spinning for SpinTime seconds, counted in frame-time steps.
        while (time < SpinTime)
        {
            UpdateRotation(); 
            time += Game.TargetFrameTime; 
            yield return new WaitForSeconds(Game.TargetFrameTime);
        }

        // Then spins until yaw times (Rotation+1) reaches the target less ten steps; for example,
        // a target of 420 with Rotation 1 and rate 0.2 stops once yaw passes 209.
        while (transform.rotation.eulerAngles.y*(Rotation+1) < _symbolRotation - _spinRate*10)
        {
            UpdateRotation();
            yield return new WaitForSeconds(Game.TargetFrameTime);
        }
        // Targets below 360 give 0 and targets from 360 to 660 give 1, so the displayed half
        // matches the landed entry.
        Rotation = Mathf.FloorToInt(_symbolRotation * 1f/360);

        // Entries 6 to 11 share items with entries 0 to 5; for example, entry 8 lands on Items[2].
        var selectedItem = Items[Sequence.IndexOf(itemsel)%6];
        selectedItem.ItemIndex = index;

        // 15 replaces the requested symbol once the game is completed.
        if (_game.GameCompleted) 
            selectedItem.ItemIndex = 15;

        selectedItem.FinalSwap(_game.ItemsPool, _game.ItemsDict);
        _game.Revealed.Add(selectedItem);

        // Snaps to the target within one turn (420 becomes 60) before the punch wobble.
        transform.rotation = Quaternion.Euler(new Vector3(0,_symbolRotation%360,0));
        iTween.PunchRotation(gameObject, new Vector3(0, 10, 0), 1f);

        _state = State.IDLE;
    }

    public void Halt()
    {
        _state = State.IDLE;
    }

    private void UpdateRotation()
    {
        // The sign of SlotsGame.Direction sets the spin direction.
        transform.RotateAroundLocal(new Vector3(0f, ((SlotsGame) Game.Instance.ReactingGames.First(g => g.GetType() == typeof (SlotsGame))).Direction, 0f),
            _spinRate);
        CheckRotation();
    }

    public void AimAtFinger(Vector3 input)
    {
        if (_state == State.IDLE)
        {
            // A drag turns the reel only while it is idle, but the sectors are rechecked either
            // way.
            transform.Rotate(Vector3.up, -input.x * 1f);
        }
        CheckRotation();
    }

    public void SnapToCenter()
    {
        // Tweens back to the last landed target yaw over 0.2 seconds.
        iTween.RotateTo(gameObject, iTween.Hash("y", _symbolRotation%360, "time", 0.2f));
    }

    private void CheckRotation()
    {
        // Six 60-degree sectors centred on 180, 240, 300, 0, 60 and 120 map to Items 1, 2, 3, 4, 5
        // and 0.
        if (transform.rotation.eulerAngles.y > 150)
        {
            if (transform.rotation.eulerAngles.y < 210)
            {
                Items[1].Swap(_game.ItemsPool, _game.ItemsDict);
            }
        }
        if (transform.rotation.eulerAngles.y > 210)
        {
            if (transform.rotation.eulerAngles.y < 270)
            {
                Items[2].Swap(_game.ItemsPool, _game.ItemsDict);
            }
        }
        if (transform.rotation.eulerAngles.y > 270)
        {
            if (transform.rotation.eulerAngles.y < 330)
            {
                Items[3].Swap(_game.ItemsPool, _game.ItemsDict);
            }
        }
        if (transform.rotation.eulerAngles.y > 330 && transform.rotation.eulerAngles.y < 360 || 
            transform.rotation.eulerAngles.y > 0 && transform.rotation.eulerAngles.y < 30)
        {
            Items[4].Swap(_game.ItemsPool, _game.ItemsDict);
            if (!counted)
            {
                counted = true;
                // Alternates Rotation between 0 and 1.
                if (Rotation < 1)
                {
                    Rotation++;
                }
                else
                {
                    Rotation = 0;
                }
            }
        }
        if (transform.rotation.eulerAngles.y > 30)
        {
            if (transform.rotation.eulerAngles.y < 90)
            {
                Items[5].Swap(_game.ItemsPool, _game.ItemsDict);
                counted = false;
            }
        }
        if (transform.rotation.eulerAngles.y > 90)
        {
            if (transform.rotation.eulerAngles.y < 150)
            {
                Items[0].Swap(_game.ItemsPool, _game.ItemsDict);
            }
        }
    }
 
}
