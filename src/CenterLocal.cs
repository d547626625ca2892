using UnityEngine;

public class CenterLocal : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Snaps the object to its parent's origin when it wakes up.
		transform.localPosition = Vector3.zero;
	}
}
