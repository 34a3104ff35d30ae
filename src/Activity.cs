/*
 * Base for screens and other activities with an open/close lifecycle and a running/frozen
 * condition. init and finish move the state to OPENING or CLOSING and return false when it is
 * already there, so repeated calls do nothing. setState and setCondition also copy the enum name
 * into public strings shown in the Inspector. Equality is by a per-instance id taken from a shared
 * counter.
 */
using UnityEngine;

public abstract class Activity : MonoBehaviour {

	protected static int _count = 0;

	protected Condition _condition;
	protected State     _state = State.CLOSED;

	/// <summary>
	/// Each new instance takes the next counter value, so ids are unique within a run and drive
	/// Equals.
	/// </summary>
	protected int _id = _count++;

	public string iState = "CLOSED";
	public string iCondition = "RUNNING";

	public State state {
		get {
			return  _state;
		}
	}

	public Condition condition {
		get {
			return _condition;
		}
	}

	protected State setState {
		get {
			return _state;
		}
		set {
			_state = value;
			iState = _state.ToString();
		}
	}

	protected Condition setCondition {
		get {
			return _condition;
		}
		set {
			_condition = value;
			iCondition = _condition.ToString();
		}
	}

	public int id {
		get {
			return _id;
		}
	}

	/// <summary>
	/// Returns the runtime type name, not the GameObject name.
	/// </summary>
	public string name {
		get {
			return this.GetType().ToString();
		}
	}

	public enum State {
		OPENING,
		OPENED,
		CLOSING,
		CLOSED
	}

	public enum Condition {
		RUNNING,
		FROZEN
	}

	public static void moveToActivitiesGroup(Activity activity){
		GameObject go = GameObject.Find("Activities");
		if(go == null){
			go = new GameObject("Activities");
		}
		activity.transform.parent = go.transform;
	}
	
	
	public virtual bool init() {
		if( _state == State.OPENED || _state == State.OPENING ){
			return false;
		}

		setState = State.OPENING;
		return true;
	}

	public virtual bool finish(){
		if( _state == State.CLOSING || _state == State.CLOSED ){
			return false;
		}
	
		setState = State.CLOSING;
		return true;
	}

	public virtual void freeze(){
		setCondition = Condition.FROZEN;
	}

	public virtual void unfreeze(){
		setCondition = Condition.RUNNING;
	}

	public override bool Equals(object obj){

		if( obj == null ){
			return false;
		}

		Activity activity = obj as Activity;

		if( activity == null){
			return false;
		}

		return _id.Equals(activity.id);
	}

	public override int GetHashCode(){
		return base.GetHashCode();
	}

}
