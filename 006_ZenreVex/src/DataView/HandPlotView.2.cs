// STAND-IN (in part): Populate, the expanded layout of the hand plot (see below); the constructor is real.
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

        // STAND-IN: the expanded layout of the hand plot. Nothing in the tree describes how it
        // differs from the collapsed one, so the expanded view shows the collapsed layout.
        private void Populate()
        {
            PopuplateCollapsedView();
        }
    }
}
