/*
 * Activity holding a single observer: attach replaces any previous one, and notify ignores any
 * exception, including when no observer is attached.
 */
using UnityEngine;

public abstract class ObservableActivity : Activity, Observable {

	private Observer _observer;

	public virtual void attach(Observer observer){
		_observer = observer;
		_observer.setObservable(this);
	}

	public virtual void dettach(Observer observer){
		if( _observer.Equals(observer)){
			_observer  = null;
		}
	}

	public virtual void notify(){
		try{
			_observer.update(this);
		}catch(System.Exception){
		}

	}

}
