using UnityEngine;

public class CrossRotation : MonoBehaviour {
  /// <summary>
  /// Speed is frame-rate independent through deltaTime.
  /// </summary>
  void Update () {
	  // Rotate the object around its local X axis by 5 degrees per second.
	  transform.Rotate(new Vector3(5 * Time.deltaTime, 0, 0));
  }
}
