using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Int size
    /// </summary>
    public class IntSize
    {
        /// <summary>
        /// These are plain public fields with no checks, so negative values are accepted.
        /// </summary>
        public int Width;
        public int Height;
    }
}
