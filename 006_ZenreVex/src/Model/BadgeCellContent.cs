using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell that shows a badge while the badge is active for the player.
    /// </summary>
    [ProtoContract]
    public class BadgeCellContent : ProtoObject, IPopupAssignable
    {
        [ProtoMember(1)]
        public int BadgeId { get; set; }

        [ProtoMember(2)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(3)]
        public bool IsPopupAssigned { get; set; }

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            BadgeId = badge.Id;
        }

        /// <summary>
        /// Null when the badge has been deleted.
        /// </summary>
        public Badge Badge => BadgeId.GetEntity<Badge>();
    }
}
