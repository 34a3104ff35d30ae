/*
 * Moves the scenario one cell in a configured direction when an object named Character enters this
 * trigger. Entries in the first second after Awake are ignored, and so are entries while the
 * scenario's selected node is a different cell.
 */
using UnityEngine;

public class ExitController : MonoBehaviour {

    private float start_time;

    private ScenarioManager scenario_manager;

    public int cell_id;

    public string direction = "right";

    void Awake()
    {
        start_time = Time.time;
    }

    // Use this for initialization
    void Start () {
        scenario_manager = GameObject.Find("/Scenario").GetComponent<ScenarioManager>();

    }
	
	void OnTriggerEnter (Collider col) {
		if(col.name == "Character" && Time.time-start_time > 1f && scenario_manager.altSelectedNode.idx == cell_id)
        {
            Exit();
        }
	}

    public void Exit()
    {
        // A direction string other than right, left, up or down leaves the scenario unchanged.
        if (direction == "right")
        {
            scenario_manager.cellRight();
        }
        else if (direction == "left")
        {
            scenario_manager.cellLeft();
        }
        else if (direction == "up")
        {
            scenario_manager.cellUp();
        }
        else if (direction == "down")
        {
            scenario_manager.cellDown();
        }
    }
}
