/*
 * Stack-size cell contents report whether they appear on the hero in the replayer: the base and
 * effective-stack types do, and the effective-stack-versus-hero type does not. The ProtoInclude
 * tags let protobuf-net write and restore the derived type.
 */
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    [ProtoInclude(300, typeof(EffStacksizeCellContent))]
    [ProtoInclude(301, typeof(EffStacksizeVsHeroCellContent))]
    public class StacksizeCellContent : SystemStatCellContent, IShouldBeShownOnHeroInReplayer, IShoudBeShownIfStatisticsProhibited
    {
        public virtual bool ShouldBeShownOnHeroInReplayer => true;
    }

    [ProtoContract]
    public class EffStacksizeCellContent : StacksizeCellContent
    {
        public override bool ShouldBeShownOnHeroInReplayer => true;
    }

    [ProtoContract]
    public class EffStacksizeVsHeroCellContent : StacksizeCellContent
    {
        public override bool ShouldBeShownOnHeroInReplayer => false;
    }
}
