/*
 * A reel slot that respawns its displayed symbol from the pool when its sector comes round, using
 * the parent reel's Sequence and Rotation to choose the symbol. Each Swap clears Swapped on every
 * sibling, so repeated calls for the same sector don't respawn.
 */
using System.Linq;
using UnityEngine;

public class ReelItem : Item
{
    private Reel _reel;

    protected override void Awake()
    {
        // Expects the Reel two levels up and sets it before base Awake runs.
        _reel = transform.parent.parent.GetComponent<Reel>();
        base.Awake();
    }

    public override Transform Swap(SpawnPool pool, PrefabsDict dict)
    {
        foreach (var item in _reel.Items.Where(i => i != this)) item.Swapped = false;
        if (!Swapped)
        {
            if (CurrentItem != null)
            {
                // For example, Items[2] with Rotation 1 reads Sequence[8].
                var index = _reel.Items.IndexOf(this) + _reel.Rotation*6;
                ItemIndex = _reel.Sequence[index][0];

                foreach (
                    var trans in transform.Cast<Transform>().Where(trans => trans.gameObject.activeInHierarchy))
                {
                    pool.Despawn(trans);
                }
            }
            CurrentItem = base.Swap(pool, dict);

            Swapped = true;
        }

        return CurrentItem;
    }

    public void FinalSwap(SpawnPool pool, PrefabsDict dict)
    {
        foreach (var trans in transform.Cast<Transform>().Where(trans => trans.gameObject.activeInHierarchy))
        {
            pool.Despawn(trans);
        }
        // Cleared so the next ordinary Swap respawns the item.
        Swapped = false;
        base.Swap(pool, dict);
    }
}
