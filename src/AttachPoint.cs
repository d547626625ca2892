using UnityEngine;

public class AttachPoint : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		// Tiki.Instance must already exist when Start runs.
		Tiki.Instance.AttachPoints.Add(this);
	}
}
