using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The background colour of a stats table cell. A null colour draws nothing (the cell stays
    /// transparent, see StatsTableViewLogical).
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class CellBackground
    {
        [ProtoMember(1)]
        public string Background { get; set; }

        /// <summary>
        /// A fresh background for a cell being edited: no colour.
        /// </summary>
        public static CellBackground Default => new CellBackground();

        /// <summary>
        /// A cell style's background when none is stored: no template and no custom value.
        /// </summary>
        public static Templatable<CellBackground> Empty => new Templatable<CellBackground>();
    }
}
