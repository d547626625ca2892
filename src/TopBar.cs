/*
 * Holds a serialized array of elements and has no behaviour.
 */
using UnityEngine;

public class TopBar : MonoBehaviour 
{
    [SerializeField]
    private GameObject[] _elements;
}
