/*
 * Wraps values so that "no value" can be shown and compared like any other item. The generic
 * wrapper compares and hashes by its wrapped value. The object container has no type parameter.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public class NullableItem<T> : IEquatable<NullableItem<T>>, INullable
    {
        public T Value;

        public NullableItem(T value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value?.ToString();
        }

        public bool Equals(NullableItem<T> other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance with the same value.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((NullableItem<T>) obj);
        }

        public bool IsNull
        {
            // The default value also counts as null, so for int a Value of 0 makes IsNull true.
            get { return Value == null || Value.Equals(default(T)); }
        }

        public override int GetHashCode()
        {
            // Hashes with the same comparer Equals uses, which keeps equal items in the same hash
            // bucket.
            return EqualityComparer<T>.Default.GetHashCode(Value);
        }
    }

    public class NullableContainer : IEquatable<NullableContainer>
    {
        public readonly object Value;

        public NullableContainer(object value)
        {
            Value = value;
        }

        public bool IsNull => Value == null;

        public bool Equals(NullableContainer other)
        {
            // The object == operator compares references, so two boxed equal numbers are not equal
            // here.
            return Value == other.Value;
        }

        public override string ToString()
        {
            return Value?.ToString();
        }
    }
}
