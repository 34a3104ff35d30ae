/*
 * Static wrapper over PlayerPrefs that stores every setting from a string plus a PARAM_TYPE and
 * reads it back as a string; each write saves immediately.
 */
using System;
using UnityEngine;

public static class AppPlayerPrefs
{

	public static string language {
		get {
			return PlayerPrefs.GetString("lang");
		}
		set{
			if( Language.SwitchLanguage(value) )
				PlayerPrefs.SetString("lang", value);
		}
	}

	public static void checkFirstInit(){

		// A missing key reads as "0", so the language is set only on the first run.
		if( getValue("firstInit", PARAM_TYPE.INT) != "1" ){

			language = Language.CurrentLanguage().ToString();

			recordValue("firstInit", "1", PARAM_TYPE.INT);
		}

	}

	/// <summary>
	/// INT and BOOL values must be integer text such as "1"; any other text makes int.Parse throw
	/// before anything is saved.
	/// </summary>
	public static void recordValue(string key, string value, PARAM_TYPE type){

		if( type == PARAM_TYPE.STRING){
			PlayerPrefs.SetString(key, value);
		}

		if( type == PARAM_TYPE.INT){
			PlayerPrefs.SetInt(key, int.Parse(value));

		}
		if( type == PARAM_TYPE.BOOL){
			PlayerPrefs.SetInt(key, Convert.ToInt32(int.Parse(value)));
		}

		if( type == PARAM_TYPE.FLOAT){
			PlayerPrefs.SetFloat(key, float.Parse(value));
		}

		PlayerPrefs.Save();
	}

	public static string getValue(string key, PARAM_TYPE type){
		string result = string.Empty;

		if( type == PARAM_TYPE.STRING){
			result = PlayerPrefs.GetString(key);
		}
		
		if( type == PARAM_TYPE.INT){
			int temp = PlayerPrefs.GetInt(key);
			result = temp.ToString();
		}
		
		if( type == PARAM_TYPE.BOOL){
			// Nonzero reads back as "True", and zero or a missing key as "False".
			result = Convert.ToBoolean(PlayerPrefs.GetInt(key)).ToString();
		}
		
		if( type == PARAM_TYPE.FLOAT){
			result = PlayerPrefs.GetFloat(key).ToString();
		}

		return result;
	}

	public static Vector3 getVector3(string rString)
	{
		// Drops the first and last characters, then splits on commas: "(1,2,3)" gives x=1, y=2,
		// z=3.
		string[] temp = rString.Substring(1, rString.Length-2).Split(',');
		float x = float.Parse(temp[0]);
		float y = float.Parse(temp[1]);
		float z = float.Parse(temp[2]);
		Vector3 rValue = new Vector3(x,y,z);
		return rValue;
	}

	public enum PARAM_TYPE{
		STRING,
		INT,
		BOOL,
		FLOAT
	}
}
