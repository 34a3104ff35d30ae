/*
 * Base for UI panels that show and hide by toggling every descendant GameObject, except those
 * tagged notShow_notHide. Awake caches all descendants, including inactive ones, then hides the
 * panel, so every panel starts hidden. show runs refresh and unfreeze before activating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Gui : MonoBehaviour {

	static protected string language_sheet_general = "General";

	public bool is_visible = false;
	protected List<GameObject> gameObjects;
	private CanvasGroup canvas_group;

	public virtual void show(){

		refresh();

		unfreeze();

		Active(true);

		is_visible = true;
	}

	public virtual void hide(){

		// The root is in the transform list too, so it is switched off here and then reactivated
		// below; only descendants stay hidden.
		Active(false);

		is_visible = false;

		// chamar awake
		gameObject.SetActive(true);

	}

	public virtual void freeze(){
	}

	public virtual void unfreeze(){
	}

	public virtual void refresh(){
	
	}

	protected void Active(bool state){
		Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>(true);

		foreach( Transform transform in transforms ){

			if( transform.tag != "notShow_notHide" ){
				transform.gameObject.SetActive(state);
			}
		}
	}

	protected GameObject getChild(string name){
		// Throws when no cached object has the name; getComponentInChildren catches that and
		// returns null.
		return gameObjects.FindAll(delegate (GameObject objective){ return objective.name == name; })[0];
	}

	protected T getComponentInChildren<T>(string name) where T : Component {
		try{
			return getChild(name).GetComponent<T>();
		}catch(Exception){
			return null;
		}
	}

	protected virtual void Awake(){
	
		Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>(true);

		this.gameObjects = new List<GameObject>() ;

		canvas_group = this.GetComponent<CanvasGroup>();

		foreach( Transform transform in transforms ){
			//cached gameobjects
			this.gameObjects.Add(transform.gameObject);
		}

		hide();
	}

}
