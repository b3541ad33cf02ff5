/*
 * Carries a newly created object and a flag marking whether it was cloned.
 */
namespace Common {
	public class ObjectCreatedEventArgs<T> {
		public T CreatedObject;
		public bool IsCloned;
		public ObjectCreatedEventArgs( T newObj, bool isCloned) {
			this.CreatedObject = newObj;
			this.IsCloned = isCloned;
		}
	}
}
