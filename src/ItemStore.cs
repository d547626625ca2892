/*
 * Gives global access to a list of GameObjects set on this component. Instance is assigned in
 * Awake, so it is null before then, and the last instance to wake replaces any earlier one.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemStore : MonoBehaviour
{
	public static ItemStore Instance { get { return _instance; } }

	static ItemStore _instance;

	public List<GameObject> Objects;

	void Awake()
	{
		_instance = this;
	}
}
