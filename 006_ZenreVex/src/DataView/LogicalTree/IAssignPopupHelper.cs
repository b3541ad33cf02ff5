using System.Windows;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
    /// <summary>
    /// Wires a popup onto the view that a border built around a cell's content.
    /// </summary>
    public interface IAssignPopupHelper
    {
        void AssignPopup(FrameworkElement element);
    }
}
