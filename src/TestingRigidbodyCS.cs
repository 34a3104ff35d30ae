/*
 * Spins Sphere1 -90 degrees about the forward axis, then after a one-second delay moves it to
 * (2,0,7), repeating forever.
 */
using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour {
	
	GameObject ball1;
    
    void Start()
    {
        ball1 = GameObject.Find("Sphere1");
        LeanTween.rotateAround(ball1, Vector3.forward, -90f, 1.0f);
        LeanTween.move(ball1, new Vector3(2.0f, 0.0f, 7.0f), 1.0f).setDelay(1.0f).setRepeat(-1);
    }

    
    void Update()
    {
    }
    
}
