/*
 * Presents the PokerMaster licence state to a view: trial or subscription, package name, days
 * left, and whether the panel concerns the user. The constructor reads the licence answer once and
 * decodes both the subscription and the trial with LicenseProvider.Decryptor. It then subscribes
 * to the SingletonChanged<ConfigPokerMaster> event so that only IsRelevantToUser changes later.
 * Two commands open the same purchase URL and are mutually exclusive: Extend applies to a
 * subscription, Purchase to a trial.
 */
using System.Windows.Input;
using ClientServerCommon;
using Common;
using Common.CompositeEvents;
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
        /// The add-on's licence as the start-up read it: its subscription (package and days left),
        /// or else its trial. The panel shows once the add-on concerns the user (ConfigPokerMaster).
        /// </summary>
        public PokerMasterSubscriptionViewModel()
        {
            PokerMasterLicenseAnswer answer = PokerMasterLicenseProvider.PokerMasterLicenseAnswer;
            PokerMasterSubscriptionInfo subscription = answer?.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
            PokerMasterTrialInfo trial = answer?.TrialInfo(LicenseProvider.Decryptor);

            // A null subscription counts as a trial even when the trial info is also null, for
            // example when no licence answer was read at all.
            this.IsTrial = subscription == null;
            // The subscription's days take precedence, then the trial's; with neither present,
            // DaysLeft is 0.
            this.DaysLeft = subscription?.DaysLeft ?? trial?.DaysLeft ?? 0;
            // The package name stays null for a trial, so a view can tell the two cases apart by
            // either IsTrial or PackageName.
            this.PackageName = subscription == null ? null : subscription.IsHyper ? "HYPER" : "STANDARD";
            this.ExtendCommand = new RelayCommand(this.ExtendExecute, this.CanExecuteExtend);
            this.PurchaseCommand = new RelayCommand(this.PurchaseExecute, this.CanExecutePurchase);
            this.IsRelevantToUser = ConfigPokerMaster.I.IsRelevantToUser;
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigPokerMaster>>().Subscribe(this.PokerMasterConfigUpdated);
        }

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
        /// Uses the same PurchaseUrl as PurchaseExecute; the two commands differ only in when they
        /// are enabled.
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
        /// Enabled only when a subscription was decoded in the constructor, because IsTrial is
        /// fixed there.
        /// </summary>
        private bool CanExecuteExtend()
        {
            return !this.IsTrial;
        }

        /// <summary>
        /// The inverse of CanExecuteExtend, so at any time exactly one of the two commands is
        /// enabled.
        /// </summary>
        private bool CanExecutePurchase()
        {
            return this.IsTrial;
        }

        /// <summary>
        /// Handler for SingletonChanged&lt;ConfigPokerMaster&gt;; it copies only the relevance
        /// flag, and the licence fields are not reread.
        /// </summary>
        private void PokerMasterConfigUpdated(ConfigPokerMaster config)
        {
            this.IsRelevantToUser = config.IsRelevantToUser;
        }
    }
}
