using System.Windows;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    #region PageViewLogical

    /// <summary>
    /// generates page represents player statistics when browsing hand or when HUD is shown
    /// </summary>
    public class StatPageViewLogical : FrameworkElementLogical
    {
        /// <summary>
        /// Resolved once for the class when it is first used; every page shares this instance.
        /// </summary>
        static PreflopChartsDetectionManager preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();

        public string Header;

        public override FrameworkElement GetRootView() => new Common.StatsPagePanel();

        /// <summary>
        /// Children are appended in call order, so page items show in the order they are added.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child) => (rootView as Common.StatsPagePanel)
                                                                                .Children.Add(child);
    }
    #endregion
}
