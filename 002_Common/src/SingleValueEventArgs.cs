/*
 * Event data that carries a single new value to handlers.
 */
using System;

namespace Common {
	public class SingleValueEventArgs<T> : EventArgs {
		public T NewValue { get; set; }
		public SingleValueEventArgs( T newValue) {
			this.NewValue = newValue;
		}
	}
}
