using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Tags 101 to 119 identify the subtype in the stream and must not be renumbered or reused. 104
    /// is absent from the list and stays free.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [ProtoInclude( 101, typeof( Model.TextCellContent ) )]
    [ProtoInclude( 102, typeof( Model.StatsTable ) )]
    [ProtoInclude( 103, typeof( Model.StatPageItem ) )]
    [ProtoInclude( 105, typeof( Model.StatCellContent ) )]
    [ProtoInclude( 106, typeof( Model.NotesContainer ) )]
    [ProtoInclude( 107, typeof( MultiEntity ) )]
    [ProtoInclude( 108, typeof( Model.HandsContainer ) )]
    [ProtoInclude( 109, typeof( Model.PreflopDiagramOptions ) )]
    [ProtoInclude( 110, typeof( Model.Popup ) )]
    [ProtoInclude( 111, typeof( Model.PostflopDiagramCellContent ) )]
    [ProtoInclude( 112, typeof( Model.HandStrengthCardCell ) )]
    [ProtoInclude( 113, typeof( Model.HandStrengthCardOperator ) )]
    [ProtoInclude( 114, typeof( Model.HandStrengthCard ) )]
    [ProtoInclude( 115, typeof( Model.NotesIconCellContent ) )]
    [ProtoInclude( 116, typeof( Model.BadgeCellContent ) )]
    [ProtoInclude( 117, typeof( Model.HandsCounterCellContent ) )]
    [ProtoInclude( 118, typeof(Model.SystemStatCellContent) )]
    [ProtoInclude( 119, typeof(Model.NicknameCellContent) )]
    public class ProtoObject
    {
    }
}
