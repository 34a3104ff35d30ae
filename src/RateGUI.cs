/*
 * Shows the localized rate-the-app prompt. Rate and NeverRate both store -1 in Num_inits before
 * hiding, so either choice leaves the same saved value; Rate also opens the store listing first.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGUI : Gui 
{
	public Text title, description, yes, never, later;
	
	public void show()
	{
		base.show();
		
		title.text = Language.Get( "help_us", "General");
		description.text = Language.Get( "rate_app", "General");
		yes.text = Language.Get ( "yes", "General").ToUpper();
		never.text = Language.Get ( "never", "General").ToUpper();
		later.text = Language.Get ( "later", "General").ToUpper();
	}
	
	public void hide()
	{
		base.hide();
	}
	
	void Awake()
	{
		hide();
	}

	public void NeverRate () 
	{
		AppPlayerPrefs.recordValue("Num_inits", "-1", AppPlayerPrefs.PARAM_TYPE.INT);	
		hide();
	}
	
	public void Rate () 
	{
		Application.OpenURL("market://details?id=com.Gallezo.Ankora");
		AppPlayerPrefs.recordValue("Num_inits", "-1", AppPlayerPrefs.PARAM_TYPE.INT);	
		hide();
	}
}
