/*
 * Holds three stats-building settings as bindable properties and copies them both ways with
 * ConfigStatsBuilding. SetModel pulls values from the model and GetModel pushes them back. Both
 * work on the instance passed in and touch no other member of it.
 */
namespace ZenreVex.Config
{
    /// <summary>
    /// Edits the stats-building settings (ConfigStatsBuilding) as bindable properties.
    /// </summary>
    public class ConfigStatsBuildingViewModel : ConfigViewModelBase<ConfigStatsBuilding>
    {
        private bool _autoHeroIsFishOr1RegLeft;
        private int _maxBreakDuringSessionMin;
        private bool _excludePlayMoneyHandsFromStats;

        public ConfigStatsBuildingViewModel(ConfigStatsBuilding model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Goes through the property setters rather than the fields, so each of the three
        /// assignments raises its own PropertyChanged.
        /// </summary>
        public override void SetModel(ConfigStatsBuilding model)
        {
            AutoHeroIsFishOr1RegLeft = model.AutoHeroIsFishOr1RegLeft;
            MaxBreakDuringSessionMin = model.MaxBreakDuringSessionMin;
            ExcludePlayMoneyHandsFromStats = model.ExcludePlayMoneyHandsFromStats;
        }

        /// <summary>
        /// Writes only these three members into the given model and returns that same instance.
        /// Every other setting on it keeps its value.
        /// </summary>
        public override ConfigStatsBuilding GetModel(ConfigStatsBuilding model)
        {
            model.AutoHeroIsFishOr1RegLeft = AutoHeroIsFishOr1RegLeft;
            model.MaxBreakDuringSessionMin = MaxBreakDuringSessionMin;
            model.ExcludePlayMoneyHandsFromStats = ExcludePlayMoneyHandsFromStats;
            return model;
        }

        public bool AutoHeroIsFishOr1RegLeft
        {
            get { return _autoHeroIsFishOr1RegLeft; }
            set { _autoHeroIsFishOr1RegLeft = value; RaisePropertyChanged("AutoHeroIsFishOr1RegLeft"); }
        }

        /// <summary>
        /// The setter stores any int as given. No range is checked here.
        /// </summary>
        public int MaxBreakDuringSessionMin
        {
            get { return _maxBreakDuringSessionMin; }
            set { _maxBreakDuringSessionMin = value; RaisePropertyChanged("MaxBreakDuringSessionMin"); }
        }

        /// <summary>
        /// Like the other setters, it notifies on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool ExcludePlayMoneyHandsFromStats
        {
            get { return _excludePlayMoneyHandsFromStats; }
            set { _excludePlayMoneyHandsFromStats = value; RaisePropertyChanged("ExcludePlayMoneyHandsFromStats"); }
        }
    }
}
