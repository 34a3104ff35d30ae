/*
 * Something that one Observer watches (see ObservableActivity).
 */
public interface Observable {
}
