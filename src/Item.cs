using UnityEngine;

/// <summary>
/// Stores information related to the game's collectible items and swaps them for artifacts.
/// </summary>
public class Item : MonoBehaviour
{
	//Index of the item corresponding to its prefab in the parent pool
	[HideInInspector]
	public int ItemIndex;

	//Whether this item has been swapped out for an artifact or not
	public bool Swapped;

	//Cached visual components
	protected MeshFilter _meshFilter;
	protected Renderer _renderer;

	protected Transform CurrentItem;

	protected virtual void Awake()
	{
		_meshFilter = GetComponent<MeshFilter>();
		_renderer = renderer;
	}

	public virtual Transform Swap(SpawnPool pool, PrefabsDict dict)
	{
		if(!Swapped) {
			// Artifact prefabs are looked up as ReelArtifact plus the item index, so each index
			// needs a matching prefab in the pool.
			Transform item = pool.Spawn(dict[string.Format("ReelArtifact{0}", ItemIndex)], transform.position, transform.rotation);
			item.transform.parent = transform;
			return item;
		}
		else {
			// Once swapped, the stored CurrentItem is returned instead of spawning another
			// artifact.
			return CurrentItem;
		}
	}
}
