/*
 * Debug IMGUI panel for three lizard models found by name. One box plays an animation clip on all
 * three; the other shows just one of them by scaling the other two to zero. The objects are looked
 * up again on every OnGUI call.
 */
using UnityEngine;

public class GUITest : MonoBehaviour
{
	
	// Use this for initialization
	void Start () 
	{
		// Only lizard_a is started here, and only if it exists.
		GameObject lizard;
		lizard=GameObject.Find("lizard_a_PF");
		if(lizard)
			lizard.GetComponent<Animation>().Play("idle");
	}
	
	
	void OnGUI()
	{
		// The colour buttons assume all three lizards exist. Scale zero hides a model while its
		// object stays active.
		GUI.Box(new Rect(120,10,100,120), "color");  
		GameObject a_A; 
		GameObject a_B; 
		GameObject a_C;
		
		a_A=GameObject.Find("lizard_a_PF");
		a_B=GameObject.Find("lizard_b_PF");
		a_C=GameObject.Find("lizard_c_PF");
		
		if(GUI.Button(new Rect(130,40,80,20), "01"))
		{
			a_A.transform.localScale = new Vector3(1,1,1);
			a_B.transform.localScale = new Vector3(0,0,0);
			a_C.transform.localScale = new Vector3(0,0,0);
		}
		
		if(GUI.Button(new Rect(130,70,80,20), "02"))
		{
			a_A.transform.localScale = new Vector3(0,0,0);
			a_B.transform.localScale = new Vector3(1,1,1);
			a_C.transform.localScale = new Vector3(0,0,0);
		}
		
		if(GUI.Button(new Rect(130,100,80,20), "03"))
		{
			a_A.transform.localScale = new Vector3(0,0,0);
			a_B.transform.localScale = new Vector3(0,0,0);
			a_C.transform.localScale = new Vector3(1,1,1);
		}
		
		// This box sits left of the colour box, which starts at x 120.
		GUI.Box(new Rect(10,10,100,180), "animation");
		
		GameObject G;
		GameObject G2;
		GameObject G3;
		
		G=GameObject.Find("lizard_a_PF");
		G2=GameObject.Find("lizard_b_PF");
		G3=GameObject.Find("lizard_c_PF");
		
		// The clip names, including "deth", must match clips on each object's Animation component.
		if(GUI.Button(new Rect(20,40,80,20), "idle"))
		{
			G.GetComponent<Animation>().Play("idle");
			G2.GetComponent<Animation>().Play("idle");
			G3.GetComponent<Animation>().Play("idle");
		}
		
		if(GUI.Button(new Rect(20,70,80,20), "run"))
		{
			G.GetComponent<Animation>().Play("run");
			G2.GetComponent<Animation>().Play("run");
			G3.GetComponent<Animation>().Play("run");
		}
		
		if(GUI.Button(new Rect(20,100,80,20), "attack"))
		{
			G.GetComponent<Animation>().Play("attack");
			G2.GetComponent<Animation>().Play("attack");
			G3.GetComponent<Animation>().Play("attack");
		}
		
		if(GUI.Button(new Rect(20,130,80,20), "wound"))
		{
			G.GetComponent<Animation>().Play("wound");
			G2.GetComponent<Animation>().Play("wound");
			G3.GetComponent<Animation>().Play("wound");
		}
		
		if(GUI.Button(new Rect(20,160,80,20), "deth"))
		{
			G.GetComponent<Animation>().Play("deth");
			G2.GetComponent<Animation>().Play("deth");
			G3.GetComponent<Animation>().Play("deth");
		}
	}
}
