using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Int rectangle
    /// </summary>
    public struct IntRect
    {
        /// <summary>
        /// Left
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Top
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Right
        /// </summary>
        public int Right
        {
            // Computed on every read, so changing X or Width moves Right too. For example, X 10
            // and Width 5 give 15.
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return X + Width; }
        }

        /// <summary>
        /// Bottom
        /// </summary>
        public int Bottom
        {
            // The same applies here: Y 20 and Height 4 give 24. A negative Height puts Bottom
            // above Y.
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return Y + Height; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public IntRect( int x, int y, int width, int height )
        {
            // A struct constructor must assign every auto-property before it returns.
            X      = x;
            Y      = y;
            Width  = width;
            Height = height;
        }
    }
}
