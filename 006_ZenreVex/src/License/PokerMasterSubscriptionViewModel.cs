using System.Windows.Input;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.PokerMaster;
using Gurock.SmartInspect;

namespace ZenreVex.License
{
    public class PokerMasterSubscriptionViewModel : ObservableObject
    {
        private bool isRelevantToUser;
        private int daysLeft;
        private string packageName;
        private bool isTrial;
        private ICommand extendCommand;
        private ICommand purchaseCommand;

        /// <summary>
        /// Raises change notification so the view shows or hides the subscription panel.
        /// </summary>
        public bool IsRelevantToUser
        {
            get => this.isRelevantToUser;
            set
            {
                this.isRelevantToUser = value;
                this.RaisePropertyChanged(nameof(this.IsRelevantToUser));
            }
        }

        public int DaysLeft
        {
            get => this.daysLeft;
            set
            {
                this.daysLeft = value;
                this.RaisePropertyChanged(nameof(this.DaysLeft));
            }
        }

        public string PackageName
        {
            get => this.packageName;
            set
            {
                this.packageName = value;
            }
        }

        public bool IsTrial
        {
            get => this.isTrial;
            set
            {
                this.isTrial = value;
            }
        }

        public ICommand ExtendCommand
        {
            get => this.extendCommand;
            set { this.extendCommand = value; }
        }

        public ICommand PurchaseCommand
        {
            get => this.purchaseCommand;
            set { this.purchaseCommand = value; }
        }

        /// <summary>
        /// Extend and purchase open the same purchase URL; they differ only in when each is
        /// enabled.
        /// </summary>
        public void ExtendExecute()
        {
            UrlHelper.OpenUrl(PokerMasterLicenseProvider.PokerMasterLicenseAnswer.PurchaseUrl, null);
        }

        public void PurchaseExecute()
        {
            UrlHelper.OpenUrl(PokerMasterLicenseProvider.PokerMasterLicenseAnswer.PurchaseUrl, null);
        }

        /// <summary>
        /// Exactly one of extend and purchase is enabled: extend for paid subscriptions, purchase
        /// during a trial.
        /// </summary>
        private bool CanExecuteExtend()
        {
            return !this.IsTrial;
        }

        private bool CanExecutePurchase()
        {
            return this.IsTrial;
        }

        /// <summary>
        /// Keeps panel visibility in step with the PokerMaster config.
        /// </summary>
        private void PokerMasterConfigUpdated(ConfigPokerMaster config)
        {
            this.IsRelevantToUser = config.IsRelevantToUser;
        }
    }
}
