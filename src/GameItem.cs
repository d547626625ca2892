/*
 * Replaces this placeholder on Awake with a copy of the prefab at its position, rotation and
 * parent, then destroys it.
 */
using UnityEngine;

public class GameItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _prefab;

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 1f);
    }
    private void Awake()
    {
        var obj = (GameObject)Instantiate(_prefab, transform.position, transform.rotation);
        obj.transform.parent = transform.parent;
        Destroy(gameObject);
    }
}
