/*
 * Stores four edge widths in a form protobuf can serialize, with tags 1 to 4 fixed to Left, Top,
 * Right and Bottom. The edges convert to a WPF Thickness for layout, and helpers report the widest
 * edge and whether all edges are zero.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Common
{
    [Serializable]
    [ProtoContract]
    public partial class SerializableThickness
    {
        [ProtoMember( 1 )]
        public double Left;

        [ProtoMember( 2 )]
        public double Top;

        [ProtoMember( 3 )]
        public double Right;

        [ProtoMember( 4 )]
        public double Bottom;

        /// <summary>
        /// Leaves every edge at zero, which IsDefault reports as the default state.
        /// </summary>
        public SerializableThickness()
        {
        }

        public SerializableThickness( double left, double top, double right, double bottom )
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Sets every edge to the same value, so 2 gives (2,2,2,2).
        /// </summary>
        public SerializableThickness( double edge )
            : this( edge, edge, edge, edge )
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public double MaxEdgeValue()
        {
            // Takes the widest edge, so (1,4,2,3) gives 4.
            return Math.Max( Math.Max( Left, Top ), Math.Max( Right, Bottom ) );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public Thickness ToThickness()
        {
            return new Thickness( Left, Top, Right, Bottom );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public bool IsDefault()
        {
            // Default means all four edges equal zero. A NaN edge compares unequal to zero, so it
            // is not default.
            if( Left != 0 )
                return false;
            if( Top != 0 )
                return false;
            if( Right != 0 )
                return false;
            if( Bottom != 0 )
                return false;

            return true;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override string ToString()
        {
            // Prints the edges in the same order the Thickness constructor takes them.
            return string.Format( "{0},{1},{2},{3}", Left, Top, Right, Bottom );
        }
    }
}
