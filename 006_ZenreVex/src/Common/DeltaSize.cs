/*
 * Holds a signed change in a rectangle's position and size. It can be scaled by a factor into a
 * new instance, and it can test whether any single part of the change reaches a threshold.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Used to describe change of size. Can be negative.
    /// </summary>
    public partial class DeltaSize
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public DeltaSize( double x, double y, double width, double height )
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public DeltaSize GetMultiplied( double multiplier )
        {
            // Returns a new DeltaSize and leaves this one unchanged. For example, (2,-4,10,0)
            // times 0.5 gives (1,-2,5,0).
            return new DeltaSize( X * multiplier,
                                  Y * multiplier,
                                  Width * multiplier,
                                  Height * multiplier );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override string ToString()
        {
            return string.Format( "{0},{1}; {2},{3}", X, Y, Width, Height );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public bool IsBiggerThan( double delta )
        {
            // Compares magnitudes, so -3 counts the same as +3. One component at or above delta is
            // enough: (0,0,-3,1) against 3 is true.
            if( Math.Abs( X ) >= delta || Math.Abs( Y ) >= delta || Math.Abs( Width ) >= delta || Math.Abs( Height ) >= delta )
                return true;
            return false;
        }
    }
}
