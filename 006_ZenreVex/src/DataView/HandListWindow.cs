using System.Collections.Generic;
using System.Windows;
using ZenreVex.DataView.HandList;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A window listing hands (the last notable hands of a table from the HUD menu).
    /// </summary>
    public class HandListWindow : Window
    {
        public HandListWindow(List<HandViewProps> hands)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = HandListView.Create(hands);
        }
    }
}
