using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    public partial class ConfigPopupHudEditor
    {
        /// <summary> The postflop diagram last placed; a one-cell default diagram until then. </summary>
        [ProtoMember(11)]
        public PostflopDiagramDragInfo LastPostflopDiagramInfo = new PostflopDiagramDragInfo { Diagram = new Model.PostflopDiagramCellContent(), Columns = 1, Rows = 1 };
    }
}
