/*
 * Lets the player choose one of four harbours to sail to. show labels the buttons and hides the
 * harbour of the cell the player is in. SailTo sails, takes 50 coins and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SailGUI : Gui 
{
	public Text title;
	public Text info_text;
	public GameObject harvor1, harvor2, harvor3, harvor4;
	
	public Text harvor1_name, harvor2_name, harvor3_name, harvor4_name;
	
	public void show()
	{
		base.show();

		harvor1_name.text = Language.Get ( "harvor_n", "General");
		harvor2_name.text = Language.Get ( "harvor_w", "General");
		harvor3_name.text = Language.Get ( "harvor_e", "General");
		harvor4_name.text = Language.Get ( "harvor_s", "General");
		
		title.text = Language.Get ( "sail", "General").ToUpper();
		info_text.text = Language.Get ( "choose_harvor", "General");
		
		// Cells 5, 36, 119 and 134 are the harbour cells for buttons one to four. In any other
		// cell, show leaves all four buttons as they were.
		if ( MainActivity.getInstance().scenario_manager.current_cell == 5 )
		{
			harvor1.SetActive ( false );
		}
		else if ( MainActivity.getInstance().scenario_manager.current_cell == 36)
		{
			harvor2.SetActive ( false );
		}
		else if ( MainActivity.getInstance().scenario_manager.current_cell == 119)
		{
			harvor3.SetActive ( false );
		}
		else if ( MainActivity.getInstance().scenario_manager.current_cell == 134)
		{
			harvor4.SetActive ( false );
		}
	}
	
	public new void hide()
	{
		base.hide();
	}
	
	void Awake()
	{
		hide();
	}
	
	public void SailTo ( int dest_cell )
	{
		MainActivity.getInstance().scenario_manager.Sail( dest_cell );
		ItemsActivity.getInstance().removeInventoryNumObject("COIN", 50, true);		
		hide();
	}
}
