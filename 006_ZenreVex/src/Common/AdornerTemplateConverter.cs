using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Picks the template of the drag preview from what is being dragged (DragDropController).
    /// </summary>
    public abstract class AdornerTemplateConverter
    {
        public abstract DataTemplate Convert(DragInfo dragInfo);
    }
}
