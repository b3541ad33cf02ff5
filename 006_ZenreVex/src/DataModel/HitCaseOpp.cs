/*
 * Holds three flags with value equality: two instances are equal when Hit, Case and Opp all match,
 * so they can serve as dictionary or set keys. The fields are mutable, so changing one after
 * insertion changes the hash.
 */
using System;

namespace ZenreVex.DataModel
{
    public class HitCaseOpp : IEquatable<HitCaseOpp>
    {
        public bool Hit;
        public bool Case;
        public bool Opp;

        public bool Equals(HitCaseOpp other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Hit == other.Hit && Case == other.Case && Opp == other.Opp;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The types must match exactly, so an instance of a derived type never equals a base
            // one.
            if (obj.GetType() != GetType()) return false;
            return Equals((HitCaseOpp)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The flags are combined in order with the multiplier 397 inside unchecked, so
                // overflow wraps instead of throwing. Equal flags always produce equal hashes.
                var hashCode = Hit.GetHashCode();
                hashCode = (hashCode * 397) ^ Case.GetHashCode();
                hashCode = (hashCode * 397) ^ Opp.GetHashCode();
                return hashCode;
            }
        }
    }
}
