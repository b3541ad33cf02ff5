/*
 * A serialized profile entity that carries a single Popup, exposed through IHasPopup.
 */
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class HudProfile : MultiEntity, IHasPopup
    {
        private Popup _popup;

        [ProtoMember(1)]
        public Popup Popup
        {
            get { return _popup; }
            set { _popup = value; }
        }
    }
}
