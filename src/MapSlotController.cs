/*
 * Drives one cell of the map grid. SetEntries takes row = id / Params.WORLD_SIZE and column = id %
 * Params.WORLD_SIZE to decide which passage markers stay. HideCell and ShowCell switch between the
 * covered and revealed look, and setIcon and setDeco fill in the sprites. SelectLocation teleports
 * through the shared MapGUI. The id must be set before any of these run, since they all branch on
 * it.
 */
using UnityEngine.UI;
using UnityEngine;

public class MapSlotController : MonoBehaviour
{
	public Image background_icon;
	public GameObject hide_sprite;
	public GameObject entries_GO;
	public int id;
	public Text id_text;
	public GameObject entry_left;
	public GameObject entry_right;
	public GameObject entry_up;
	public GameObject entry_down;
	public Image location_icon;
	public Image location_background;
	public Image deco1;
	public Image deco2;
	public Image deco3;
	public Image deco4;
	// Use this for initialization
	void Awake ()
	{
		// Both location images start fully transparent, so cells without a location show nothing
		// until setIcon raises their alpha to 1.
		location_icon.color=new Color(1.0f,1.0f,1.0f,0.0f);
		location_background.color=new Color(1.0f,1.0f,1.0f,0.0f);
	}


	/// <summary>
	/// Left and right markers are destroyed only on the first and last column. Up and down markers
	/// alternate by row parity, so an up marker on an odd row lines up with a down marker in the
	/// same column on the even row above. Destroyed markers cannot come back through ShowCell.
	/// </summary>
	public void SetEntries () {
		// left
		if(id % Params.WORLD_SIZE == 0){
			Destroy(entry_left);
		}
		// up
		if( (id > Params.WORLD_SIZE -1)
		       && ( ((id / Params.WORLD_SIZE) % 2 != 0 && (1 + (id % Params.WORLD_SIZE)) % 4 == 0) 
				|| ((id / Params.WORLD_SIZE) % 2 == 0 && (-1 + (id % Params.WORLD_SIZE)) % 4 == 0) 
		   	)
		   ){
			// Odd rows qualify at columns 3, 7, 11 and even rows at columns 1, 5, 9. Column 0
			// never qualifies, because (-1 + 0) % 4 is -1 in C#.
			entry_up.SetActive(true);
		}else if(id == 60 || id == 108){
			entry_up.SetActive(true);
		}else{
			Destroy(entry_up);
		}
		// right
		if((id + 1) % Params.WORLD_SIZE == 0){
			Destroy(entry_right);
		}
		// down
		if( (id < ((Params.WORLD_SIZE - 1)*Params.WORLD_SIZE))
		   && ( ((id / Params.WORLD_SIZE) % 2 == 0 && (1 + (id % Params.WORLD_SIZE)) % 4 == 0) 
			    || ((id / Params.WORLD_SIZE) % 2 != 0 && (-1 + (id % Params.WORLD_SIZE)) % 4 == 0) 
		   )
		   ){
			// This is the mirror of the up test: even rows at columns 3, 7, 11 and odd rows at 1,
			// 5, 9, with the last row excluded.
			entry_down.SetActive(true);
		}else if(id == 48 || id == 96){
			entry_down.SetActive(true);
		}else{
			Destroy(entry_down);
		}
		id_text.text = id.ToString ();
	}
	public void HideCell(){
		entries_GO.SetActive (false);
		hide_sprite.SetActive (true);
		location_background.gameObject.SetActive(false);
		background_icon.gameObject.SetActive (false);
	}
	public void ShowCell(){
		entries_GO.SetActive (true);
		hide_sprite.SetActive (false);
		location_background.gameObject.SetActive(true);
		background_icon.gameObject.SetActive (true);
		// The button is only switched on here; outside TELEPORT mode it keeps whatever state it
		// had.
		if(MainActivity.getInstance().Map_GUI.map_mode == MapGUI.Mode.TELEPORT){
			location_background.GetComponent<Button>().enabled = true;
		}
	}
	public void setIcon(Sprite icon){
		location_background.color=new Color(1.0f,1.0f,1.0f,1.0f);
		location_icon.color = new Color(1.0f,1.0f,1.0f,1.0f);
		location_icon.sprite = icon;
		if (id==5) {
			location_background.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 45);
		}else if (id==36) {
			location_background.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-30, 0);
		}else if (id==119) {
			location_background.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (30, 0);
		}
	}
	public void SelectLocation(){
		if(MainActivity.getInstance().Map_GUI.map_mode == MapGUI.Mode.TELEPORT){
				MainActivity.getInstance().scenario_manager.Teleport(id, false);
				MainActivity.getInstance().Map_GUI.hide();
				MainActivity.getInstance().TypeTextMessage(Language.Get("portal","Mun_dialog"),0,0);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.explorer_device,0,false,0.4f);	 
		}else if(MainActivity.getInstance().Map_GUI.map_mode == MapGUI.Mode.PORTAL){
			// The preference comes back as a string, so a disabled portal is detected by comparing
			// it with "0". The map closes without teleporting.
			if(id==11 && AppPlayerPrefs.getValue("north_portal_enabled",AppPlayerPrefs.PARAM_TYPE.INT)=="0"){
				MainActivity.getInstance().TypeTextMessage(Language.Get("no_portal","Mun_dialog"),6,0);
				MainActivity.getInstance().Map_GUI.hide();
			}else{
				MainActivity.getInstance().scenario_manager.Teleport(id, false);
				MainActivity.getInstance().Map_GUI.hide();
				MainActivity.getInstance().TypeTextMessage(Language.Get("portal","Mun_dialog"),0,0);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.explorer_device,0,false,0.4f);
			}	 
		}
	}

	/// <summary>
	/// Rows 0 and 11 lose all decorations, and rows 1 and 10 keep only deco1 and deco2. For row 2,
	/// column 3, deco1 lands at x = (2 + 1) * -5 - 2 = -17 and y = (0 + 2) * 5 = 10. deco3 shows
	/// the fourth sprite argument and deco4 the third.
	/// </summary>
	public void setDeco(Sprite deco1_sp,Sprite deco2_sp,Sprite deco3_sp,Sprite deco4_sp,int row,int column){
		if (row == 0 || row == 11) {
			Destroy(deco1.gameObject);
			Destroy(deco2.gameObject);
			Destroy(deco3.gameObject);
			Destroy(deco4.gameObject);
		}else{
			deco1.sprite = deco1_sp;
			deco1.GetComponent<RectTransform>().anchoredPosition = new Vector2( (((row % 3) + (column%2)) * -5) -2 ,((column%3 + row%4) * 5));
			deco2.sprite = deco2_sp;
			deco2.GetComponent<RectTransform>().anchoredPosition = new Vector2( (((row % 5) + (column%6)) * -5) -2 ,((column%4 + row%5) * -9));
			deco3.sprite = deco4_sp;
			deco3.GetComponent<RectTransform>().anchoredPosition = new Vector2( (((row % 3) + (column%6)) * 5) +3 ,((column%2 + row%6) * 5));
			deco4.sprite = deco3_sp;
			deco4.GetComponent<RectTransform>().anchoredPosition = new Vector2( (((row % 5 ) + (column % 2)) * 5) +3 ,((column %3 + row % 7) * -9));
			if (row == 1 || row == 10) {
				Destroy (deco4.gameObject);
				Destroy (deco3.gameObject);
			}
		}

	}
}
