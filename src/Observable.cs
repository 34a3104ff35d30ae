/*
 * Something that one Observer watches (see ObservableActivity).
 */
public interface Observable {

	void attach(Observer observer);

	void dettach(Observer observer);

	void notify();
}
