namespace ZenreVex.DataView
{
    public partial class HandPlotView
    {
        public HandPlotView(HandPlotInfo handPlotInfo, HandPlotOptions handPlotOptions)
        {
            HandPlotInfo = handPlotInfo;
            HandPlotOptions = handPlotOptions;
            PopulateView();
        }

        /// <summary>
        /// The expanded layout: the sections of the collapsed one, each street listing its actions
        /// a line each and its runs of folds fold by fold (HandPlotStreetView reads
        /// HandPlotOptions.IsExpandedView, which stays set for the rebuilds that follow).
        /// </summary>
        private void Populate()
        {
            HandPlotOptions.IsExpandedView = true;
            PopuplateCollapsedView();
        }
    }
}
