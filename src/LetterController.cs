using UnityEngine;

/// <summary>
/// Keeps the object facing the same way as the camera pivot.
/// </summary>
public class LetterController : MonoBehaviour {

	private Transform reference;

	// Use this for initialization
	void Start () {
		reference = GameObject.Find("/CameraPivot").transform;
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = reference.rotation;
		// The extra 180 degree turn makes the front face toward the camera instead of away from
		// it.
		transform.Rotate(new Vector3(0, 180, 0));
	}
}
