using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named popup layout the user picks per game type (GameTypeOption.PopupProfileId).
    /// </summary>
    [ProtoContract]
    public class PopupProfile : MultiEntity, IHasPopup
    {
        [ProtoMember(1)]
        public Popup Popup { get; set; }

        public PopupProfile()
        {
        }

        public PopupProfile(Popup popup)
        {
            Popup = popup;
        }
    }
}
