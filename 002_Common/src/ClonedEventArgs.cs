/*
 * Carries an object and the clone made from it to event handlers.
 */
namespace Common {
	public class ClonedEventArgs<T> {
		public T ObjectToClone;
		public T Clon;
		public ClonedEventArgs( T objectToClone, T clon) {
			this.ObjectToClone = objectToClone;
			this.Clon = clon;
		}
	}
}
