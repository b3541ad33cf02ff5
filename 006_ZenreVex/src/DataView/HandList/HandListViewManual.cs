using System.Windows.Controls;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// A list of hand views built in code, one below the other, as hands are added.
    /// </summary>
    public class HandListViewManual : StackPanel
    {
        public HandView AddHand(HandViewProps props)
        {
            HandView handView = new HandView(props);
            Children.Add(handView);
            return handView;
        }
    }
}
