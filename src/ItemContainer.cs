using UnityEngine;

/// <summary>
/// Holds an item and tracks whether it has been revealed
/// </summary>
public class ItemContainer : MonoBehaviour
{
	//The item contained within this container
	public Item ContainedItem { get; set; }

	//The item spawned into this container upon reveal
	public Transform SpawnedItem { get; set; }

	//Whether this container has been revealed or not
	public bool Revealed { get; set; }

	//Optional parent door containing this item
	public GameObject Door;

	protected virtual void Awake()
	{
		// Only the first Item found in this object or its children is taken.
		ContainedItem = GetComponentInChildren<Item>();
	}

}
