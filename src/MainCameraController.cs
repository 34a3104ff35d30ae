using UnityEngine;
using System.Xml.Serialization;

public class MainCameraController : MonoBehaviour {





    public Transform target;
    

    // Use this for initialization
    void Start()
    {




    }

	/// <summary>
	/// Eases toward facing the target instead of snapping to it.
	/// </summary>
	void LateUpdate () {

        // Store current rotation in a temporary variable.
        Quaternion temp_rot = transform.localRotation;

        // Look at Player
        transform.LookAt(target);

        // Store the new face-player rotation in a second temporary variable.
        Quaternion target_rot = transform.localRotation;
  
        // Set the rotation back to our first temporary variable.
        transform.localRotation = temp_rot;

        // Lerp to the new face-player rotation.
        transform.localRotation = Quaternion.Lerp(temp_rot,
                                                      target_rot,
                                                      Time.deltaTime * 5.0f);

       
	}
}
