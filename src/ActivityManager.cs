/*
 * Process-wide registry of activities, created on the first getInstance call. finishAll calls
 * finish on every registered activity that is not yet CLOSED, skipping those passed as exceptions
 * and those on the never-closed list. Activities stay registered afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityManager {

	protected static ActivityManager _instante;
	protected List<Activity> _activities;
	protected List<Activity> _activities_never_closed;

	protected ActivityManager(){
		_activities = new List<Activity>();
		_activities_never_closed = new List<Activity>();
	}

	public static ActivityManager getInstance() {
		if( _instante == null){
			_instante = new ActivityManager();
		}
		return _instante;
	}

	/// <summary>
	/// Contains uses Activity.Equals, so an activity with the same id is never added twice.
	/// </summary>
	public void register(Activity activity){
		if( !_activities.Contains(activity) ){
			_activities.Add(activity);
		}
	}

	public void unregister(Activity activity){
		if( _activities.Contains(activity) ){
			_activities.Remove(activity);
		}
	}

	/// <summary>
	/// Exceptions are matched by id through Activity.Equals; passing none finishes every eligible
	/// activity.
	/// </summary>
	public void finishAll(params Activity[] exceptions){
		List<Activity> temp_exceptions = new List<Activity>(exceptions);
		foreach(Activity child in _activities){
			if(!temp_exceptions.Contains(child)){
				if( !child.state.Equals(Activity.State.CLOSED) ){
					if( !_activities_never_closed.Contains(child) ){
						child.finish();
					}
				}
			}
		}
	}

	public void addActivityToExceptionList(Activity activity){
		if( !_activities_never_closed.Contains(activity) ){
			_activities_never_closed.Add(activity);
		}
	}

	public void removeActivityFromExceptionList(Activity activity){
		if( _activities_never_closed.Contains(activity) ){
			_activities_never_closed.Remove(activity);
		}
	}

}
