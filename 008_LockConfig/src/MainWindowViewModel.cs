/*
 * Holds the pack options the window edits. Lock copies them into one LockConfigOptions for
 * LockConfigHelper.LockConfig and then turns the returned counts into the Result text.
 */
using Common;

namespace LockConfig
{
    /// <summary>
    /// The options of one pack as the window shows them; Lock hands them to LockConfigHelper and
    /// shows how many items went into the pack.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        /// <summary>
        /// These plain properties raise no change notification, so values reach them only through
        /// the view's own edits; only Result notifies.
        /// </summary>
        public string PackId { get; set; }

        public string PackName { get; set; }

        /// <summary>
        /// A null MaxBb or MaxBuyIn is passed on to LockConfigOptions unchanged.
        /// </summary>
        public double? MaxBb { get; set; }

        public double? MaxBuyIn { get; set; }

        public bool HideHudsPopupsInEditor { get; set; }

        public bool HideFiltersInEditor { get; set; }

        public bool HideDisplayOptionsInHudEditor { get; set; }

        public bool HideAutoDescriptions { get; set; }

        public bool RemoveIfNotPurchased { get; set; }

        private string _result;

        public string Result
        {
            get { return _result; }
            set
            {
                _result = value;
                RaisePropertyChanged();
            }
        }

        public void Lock()
        {
            // Runs on the caller's thread, which is the UI thread when called from the click
            // handler; an exception from LockConfig leaves Result unchanged.
            LockConfigResult result = LockConfigHelper.LockConfig(new LockConfigOptions
            {
                PackId = PackId,
                PackName = PackName,
                MaxBb = MaxBb,
                MaxBuyIn = MaxBuyIn,
                HideHudsPopupsInEditor = HideHudsPopupsInEditor,
                HideFiltersInEditor = HideFiltersInEditor,
                HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditor,
                HideAutoDescriptions = HideAutoDescriptions,
                RemoveIfNotPurchased = RemoveIfNotPurchased
            });

            // For example, 3 filters and 2 HUD profiles locked, with nothing else, gives "Filters:
            // 3, expression stats: 0, HUD profiles: 2, popup profiles: 0".
            Result = $"Filters: {result.FiltersLocked}, expression stats: {result.ExpressionStatsLocked}, " +
                     $"HUD profiles: {result.HudProfilesLocked}, popup profiles: {result.PopupProfilesLocked}";
        }
    }
}
