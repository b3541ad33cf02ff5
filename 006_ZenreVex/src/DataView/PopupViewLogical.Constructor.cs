namespace ZenreVex.DataView
{
    public partial class PopupViewLogical
    {
        /// <summary>
        /// The popup's pages as tabs, each holding its page of the player's statistics.
        /// </summary>
        public PopupViewLogical(ZenreVex.Model.Popup popup, StatisticsViewData data, StatisticsViewContext context)
        {
            this.popup = popup;

            foreach (var statPage in popup.StatPages)
            {
                var tabItem = new TabItemLogical { Header = statPage.Title };
                tabItem.AddLogicalChild(new StatPageViewLogical(statPage, data, context));
                AddLogicalChild(tabItem);
            }
        }
    }
}
