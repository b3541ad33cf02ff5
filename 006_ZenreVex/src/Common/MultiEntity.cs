using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// The ProtoInclude tags 10 to 25 name the subtype in the saved data. Changing or reusing a
    /// number makes stored settings load as the wrong type.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [ProtoInclude( 10, typeof( Model.Filter ) )]
    [ProtoInclude( 11, typeof( Model.FilterGroup ) )]
    [ProtoInclude( 12, typeof( Model.StatPage ) )]
    [ProtoInclude( 13, typeof( Model.HudProfile ) )]
    [ProtoInclude( 14, typeof( Model.PopupProfile ) )]
    [ProtoInclude( 15, typeof( Model.PlayerTypeProfile ) )]
    [ProtoInclude( 16, typeof(Model.TemplatedBorder) )]
    [ProtoInclude( 17, typeof(Model.TemplatedBackground) )]
    [ProtoInclude( 18, typeof(Model.TemplatedFont) )]
    [ProtoInclude( 19, typeof(Model.Template<BorderOptions>) )]
    [ProtoInclude( 20, typeof(Model.Template<FontOptions>) )]
    [ProtoInclude( 21, typeof(Model.Template<Model.CellBackground>) )]
    [ProtoInclude( 22, typeof(Model.ExpressionStat) )]
    [ProtoInclude( 23, typeof(Model.Badge) )]
    [ProtoInclude( 24, typeof(RangeResearch.RangeReport) )]
    [ProtoInclude( 25, typeof(Model.PlayerAlias) )]
    public class MultiEntity : ProtoObject, IComparable<MultiEntity>, global::Common.IHasId
    {
        /// <summary>
        /// Members 1 to 8 are protobuf field numbers. They must stay unchanged so existing saved
        /// entities can still be read.
        /// </summary>
        [ProtoMember( 1 )]
        public int Id { get; set; }

        [ProtoMember( 2 )]
        public string Name { get; set; }

        [ProtoMember( 3 )]
        public bool IsBase { get; set; }

        [ProtoMember( 4 )]
        public string Description { get; set; }

        /// <summary>
        /// In stat page editor we can reorganize rows and columns, change style if we need to change several cells.
        /// But we can't change formula.
        /// </summary>
        [ProtoMember( 5 )]
        public string PackId;

        /// <summary>
        /// Name of the pack where this entity originated.
        /// </summary>
        [ProtoMember( 6 )]
        public string PackName;

        /// <summary>
        /// In pack can be some thins we don't want to see in editor but need for other purposes.
        /// </summary>
        [ProtoMember( 7 )]
        public bool IsHiddenInEditor;

        [ProtoMember( 8 )]
        public bool ShouldBeRemovedIfNotPurchased;

        /// <summary>
        /// An entity counts as locked whenever it carries a non-blank PackId. Clearing PackId
        /// unlocks it.
        /// </summary>
        public bool IsLocked => !string.IsNullOrWhiteSpace(PackId);
        
        /// <summary>
        /// This property has no ProtoMember, so it is not saved and comes back null after
        /// deserialization.
        /// </summary>
        public string PathDirectory { get; set; }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public int CompareTo( MultiEntity other )
        {
            // A null entry always sorts before any entity.
            if( other == null )
                return 1;
            // The ordinal comparison is case-sensitive and culture-independent, so "b" sorts after
            // "Z".
            return string.Compare( Name, other.Name, StringComparison.Ordinal );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override string ToString()
        {
            return Name;
        }
    }
}
