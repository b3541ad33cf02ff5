using System;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Table size
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class TableSize : IEquatable<TableSize>
    {
        /// <summary>
        /// Rows count
        /// </summary>
        [ProtoMember( 1 )]
        public int Rows { get; set; }

        /// <summary>
        /// Columns count
        /// </summary>
        [ProtoMember( 2 )]
        public int Columns { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals( TableSize other )
        {
            // This throws NullReferenceException when other is null. Equality means the row and
            // column counts are both equal.
            return other.Rows == Rows && other.Columns == Columns;
        }
    }

    public class TableSizeEventArgs : EventArgs
    {
        public TableSize TableSize;
    }
}
