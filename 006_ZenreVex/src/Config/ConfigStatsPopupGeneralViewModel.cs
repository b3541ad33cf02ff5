/*
 * Editable copy of ConfigStatsPopupGeneral for the settings page. SetModel copies the model's four
 * fields into properties that raise change notifications, and GetModel writes them back onto the
 * given model and returns it.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ConfigStatsPopupGeneralViewModel : ConfigViewModelBase<ConfigStatsPopupGeneral>
    {
        public ConfigStatsPopupGeneralViewModel(ConfigStatsPopupGeneral model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {

        }

        /// <summary>
        /// Each property setter raises its notification, so these assignments refresh any bound
        /// controls at once.
        /// </summary>
        public override void SetModel(ConfigStatsPopupGeneral model)
        {
            OpenAssignedPopupOnMouseClick = model.OpenAssignedPopupOnMouseClick;
            StatsPopupOnHoverDelayInHud = model.StatsPopupOnHoverDelayInHud;
            StatsPopupOnHoverDelayInPopup = model.StatsPopupOnHoverDelayInPopup;
            HideDefaultPopupIfAssigned = model.HideDefaultPopupIfAssigned;
        }

        /// <summary>
        /// Overwrites the model passed in instead of making a new one. The values are copied
        /// unchanged, with no range checks here.
        /// </summary>
        public override ConfigStatsPopupGeneral GetModel(ConfigStatsPopupGeneral model)
        {
            model.OpenAssignedPopupOnMouseClick = OpenAssignedPopupOnMouseClick;
            model.StatsPopupOnHoverDelayInHud = StatsPopupOnHoverDelayInHud;
            model.StatsPopupOnHoverDelayInPopup = StatsPopupOnHoverDelayInPopup;
            model.HideDefaultPopupIfAssigned = HideDefaultPopupIfAssigned;
            return model;
        }

        private bool _openAssignedPopupOnMouseClick;
        private int _statsPopupOnHoverDelayInPopup;
        private int _statsPopupOnHoverDelayInHud;
        private bool _hideDefaultPopupIfAssigned;
        private bool _closeOnLeftClick;

        /// <summary>
        /// Mirrors the model field of the same name. The setter raises a notification on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public bool OpenAssignedPopupOnMouseClick
        {
            get { return _openAssignedPopupOnMouseClick; }
            set
            {
                _openAssignedPopupOnMouseClick = value;
                RaisePropertyChanged("OpenAssignedPopupOnMouseClick");
            }
        }

        /// <summary>
        /// Both delays are plain ints; ConfigStatsPopupGeneral.HoverDelay chooses between them by
        /// whether the popup is shown from the HUD.
        /// </summary>
        public int StatsPopupOnHoverDelayInPopup
        {
            get { return _statsPopupOnHoverDelayInPopup; }
            set
            {
                _statsPopupOnHoverDelayInPopup = value;
                RaisePropertyChanged("StatsPopupOnHoverDelayInPopup");
            }
        }

        public int StatsPopupOnHoverDelayInHud
        {
            get { return _statsPopupOnHoverDelayInHud; }
            set
            {
                _statsPopupOnHoverDelayInHud = value;
                RaisePropertyChanged("StatsPopupOnHoverDelayInHud");
            }
        }

        public bool HideDefaultPopupIfAssigned
        {
            get { return _hideDefaultPopupIfAssigned; }
            set
            {
                _hideDefaultPopupIfAssigned = value;
                RaisePropertyChanged("HideDefaultPopupIfAssigned");
            }
        }

        public bool CloseOnLeftClick
        {
            get { return _closeOnLeftClick; }
            set
            {
                _closeOnLeftClick = value;
                RaisePropertyChanged("CloseOnLeftClick");
            }
        }
    }
}
