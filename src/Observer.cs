/*
 * Receives the changes of an Observable (see ObservableActivity).
 */
public interface Observer {

	void setObservable(Observable observable);

	void update(Observable observable);
}
