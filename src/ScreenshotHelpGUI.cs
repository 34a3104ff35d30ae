/*
 * Help panel titled with quest 58_2's description in upper case. It starts hidden, and closing it
 * plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotHelpGUI : Gui 
{
	public Text title;
	
	public void show()
	{
		base.show ();
		title.text = Language.Get ( "quest58_2_descrip", "Quest").ToUpper();
	}
	
	public new void hide()
	{
		base.hide ();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1f);
	}
	
	void Awake()
	{
		base.hide ();
	}
	
	void Start () 
	{
		base.hide();
	}
}
