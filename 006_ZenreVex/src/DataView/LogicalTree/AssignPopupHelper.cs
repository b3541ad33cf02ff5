using System.Windows;
using ZenreVex.Config;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
    /// <summary>
    /// Opens the popup assigned to a cell's content from the cell's border: on click or on hover,
    /// as the stats popup settings say, outside the HUD and marked as an assigned popup.
    /// </summary>
    public class AssignPopupHelper : IAssignPopupHelper
    {
        private readonly IPopupAssignable _content;
        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;

        public AssignPopupHelper(IPopupAssignable content, StatisticsViewData data, StatisticsViewContext context)
        {
            _content = content;
            _data = data;
            _context = context;
        }

        public void AssignPopup(FrameworkElement element)
        {
            if (!_content.IsPopupAssigned || _content.AssignedPopupId == 0)
                return;

            var popupContext = _context.Clone(x => x.IsHud = false, x => x.IsAssignedPopup = true);

            if (ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
            {
                StatsTableCellPopupHelper.AssignPopupOnClick(element, _content.AssignedPopupId, _data, popupContext);
            }
            else
            {
                new PopupTreeController(element,
                    () => _context.IsHud && ConfigHudGeneral.I.DisablePopups ? null : StatsTableCellPopupHelper.GetAssignedPopupWindow(_content.AssignedPopupId, _data, popupContext),
                    ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
            }
        }
    }
}
