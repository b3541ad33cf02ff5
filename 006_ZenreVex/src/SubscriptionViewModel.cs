/*
 * View model for licence status. The constructor creates three commands and then has Update turn
 * the decrypted subscription info and the trial end date into flags, day counts and limit strings.
 * It also builds the list of purchased packages. The commands open licence URLs, and whether each
 * can run depends on the flags that Update set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.License;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
    public class SubscriptionViewModel : ObservableObject
    {
        private int _daysSubscriptionLeft;
        private int _daysTrialLeft;
        private bool _isTrialActive;
        private bool _isTrialCompleted;
        private bool _isSubscriptionActive;
        private bool _isSubscriptionCompleted;
        private bool _isSubscriptionPurchasedOnce;
        private string _nlMaxLimitString;
        private string _limMaxLimitString;
        private string _tourneyMaxLimitString;
        private bool _isAllLimitsAvailable;
        private bool _isSubscriptionEmpty;

        /// <summary>
        /// Each setter raises PropertyChanged, even when the value does not change.
        /// </summary>
        public int DaysSubscriptionLeft
        {
            get { return _daysSubscriptionLeft; }
            set
            {
                _daysSubscriptionLeft = value;
                RaisePropertyChanged("DaysSubscriptionLeft");
            }
        }

        public int DaysTrialLeft
        {
            get { return _daysTrialLeft; }
            set
            {
                _daysTrialLeft = value;
                RaisePropertyChanged("DaysTrialLeft");
            }
        }

        public bool IsTrialActive
        {
            get { return _isTrialActive; }
            set
            {
                _isTrialActive = value;
                RaisePropertyChanged("IsTrialActive");
            }
        }

        /// <summary>
        /// The name given to RaisePropertyChanged must match the property's name, not the name of
        /// its backing field.
        /// </summary>
        public bool IsTrialExpired
        {
            get { return _isTrialCompleted; }
            set
            {
                _isTrialCompleted = value;
                RaisePropertyChanged("IsTrialExpired");
            }
        }

        public bool IsSubscriptionActive
        {
            get { return _isSubscriptionActive; }
            set
            {
                _isSubscriptionActive = value;
                RaisePropertyChanged("IsSubscriptionActive");
            }
        }

        public bool IsSubscriptionExpired
        {
            get { return _isSubscriptionCompleted; }
            set
            {
                _isSubscriptionCompleted = value;
                RaisePropertyChanged("IsSubscriptionExpired");
            }
        }

        public bool IsSubscriptionPurchasedOnce
        {
            get { return _isSubscriptionPurchasedOnce; }
            set
            {
                _isSubscriptionPurchasedOnce = value;
                RaisePropertyChanged("IsSubscriptionPurchasedOnce");
            }
        }

        public string NLMaxLimitString
        {
            get { return _nlMaxLimitString; }
            set
            {
                _nlMaxLimitString = value;
                RaisePropertyChanged("NLMaxLimitString");
            }
        }

        public string LimMaxLimitString
        {
            get { return _limMaxLimitString; }
            set
            {
                _limMaxLimitString = value;
                RaisePropertyChanged("LimMaxLimitString");
            }
        }

        public string TourneyMaxLimitString
        {
            get { return _tourneyMaxLimitString; }
            set
            {
                _tourneyMaxLimitString = value;
                RaisePropertyChanged("TourneyMaxLimitString");
            }
        }

        public bool IsAllLimitsAvailable
        {
            get { return _isAllLimitsAvailable; }
            set
            {
                _isAllLimitsAvailable = value;
                RaisePropertyChanged("IsAllLimitsAvailable");
            }
        }

        public bool IsSubscriptionEmpty
        {
            get { return _isSubscriptionEmpty; }
            set
            {
                _isSubscriptionEmpty = value;
                RaisePropertyChanged("IsSubscriptionEmpty");
            }
        }

        /// <summary>
        /// The packs bought or subscribed to, from the licence answer.
        /// </summary>
        public PurchasedPackagesViewModel PurchasedPackages { get; }

        public PokerMasterSubscriptionViewModel PokerMasterSubscription { get; }

        /// <summary>
        /// Shows the licence answers the start-up has read; with no trial answer the trial counts
        /// as ended long ago.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubscriptionViewModel()
        {
            InitCommands();
            // A missing licence answer passes null, which leaves every subscription flag false and
            // the day count at 0.
            Update(LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor),
                LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor)?.DateEnds ?? DateTime.MinValue);
            PurchasedPackages = new PurchasedPackagesViewModel(PurchasedPackagesOf(LicenseProvider.LicenseInfoAnswer?.PurchasedPacksInfo(LicenseProvider.Decryptor)));
            PokerMasterSubscription = new PokerMasterSubscriptionViewModel();
        }

        /// <summary>
        /// Bought packs are for life; subscribed ones count their days while they last.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<PurchasedPackageInfo> PurchasedPackagesOf(PurchasedPacksInfo packs)
        {
            if (packs == null)
                return new List<PurchasedPackageInfo>();

            // Lifetime packs come first, followed by active subscriptions; inactive subscriptions
            // are dropped. A pack that was both bought and subscribed appears twice.
            return packs.PurchasedPacksIds.Select(x => new PurchasedPackageInfo { Name = PacksProvider.GetPackName(x), IsLifetime = true })
                .Concat(packs.SubscribedPacks.Where(x => x.IsActiveNow)
                    .Select(x => new PurchasedPackageInfo { Name = PacksProvider.GetPackName(x.PackId), DaysLeft = x.DaysLeft }))
                .ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update(SubscriptionInfo result, DateTime trialDateEnds)
        {
            // Under a debugger nothing is set, so flags stay false, days stay 0 and strings stay
            // null; only PurchaseCommand can then run.
            if (Debugger.IsAttached)
            {
                return;
            }

            IsSubscriptionEmpty = result != null && result.IsEmpty;
            IsSubscriptionActive = result != null && result.DateEnds >= DateTime.Now;
            // For a non-null result, exactly one of Active and Expired is true, because
            // DateTime.Now only moves forward between the two reads.
            IsSubscriptionExpired = !IsSubscriptionActive && result != null && result.DateEnds < DateTime.Now;
            IsSubscriptionPurchasedOnce = IsSubscriptionActive || IsSubscriptionExpired;
            // The days are truncated and then 1 is added, so any part of a day counts as a whole
            // day: 2.3 days left shows 3, and 0.2 shows 1.
            DaysSubscriptionLeft = !IsSubscriptionActive ? 0 : (int) (result.DateEnds - DateTime.Now).TotalDays + 1;

            // With DateTime.MinValue as the end date, the trial is inactive and expired, with 0
            // days.
            IsTrialActive = trialDateEnds >= DateTime.Now;
            IsTrialExpired = !IsTrialActive;
            DaysTrialLeft = !IsTrialActive ? 0 : (int) (trialDateEnds - DateTime.Now).TotalDays + 1;

            // A subscription that was ever seen overrides the trial, so an expired subscription
            // shows its own limits even while a trial is active.
            if (IsSubscriptionActive || IsSubscriptionExpired)
            {
                // int.MaxValue means no limit; the method returns before any string is set, so all
                // three strings stay null.
                if (result.NlCashMaxBb == int.MaxValue)
                {
                    IsAllLimitsAvailable = true;
                    return;
                }

                // For example, NlCashMaxBb 50 gives "NL50".
                NLMaxLimitString = "NL" + result.NlCashMaxBb;
                // LimCashMaxBb 100 gives 100*2/200 = 1 and 100*2/100 = 2, so "Lim 1/2"; 25 gives
                // "Lim 0.25/0.5", with the decimal separator taken from the current culture.
                LimMaxLimitString =
                    $"Lim {Math.Round(result.LimCashMaxBb * 2d / 200, 2)}/{Math.Round(result.LimCashMaxBb * 2d / 100, 2)}";
                // MaxBuyinInCents 900 gives "9$ tournaments", and 1050 gives "10.5$ tournaments".
                TourneyMaxLimitString = $"{Math.Round(result.MaxBuyinInCents / 100d, 2)}$ tournaments";
            }
            else if (IsTrialActive)
            {
                // This branch is reached only when no subscription was ever seen.
                IsAllLimitsAvailable = true;
            }
            else
            {
                // Neither a subscription nor an active trial: fixed strings are shown, and
                // IsAllLimitsAvailable stays false.
                NLMaxLimitString = "NL25";
                LimMaxLimitString = "Lim 1/2";
                TourneyMaxLimitString = "9$ tournaments";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCommands()
        {
            // Each command's can-execute predicate reads flags that Update set.
            ChangePlanCommand = new RelayCommand(ChangePlanExecute, ChangePlanCanExecute);
            AddDaysCommand = new RelayCommand(AddDaysExecute, AddDaysCanExecute);
            PurchaseCommand = new RelayCommand(PurchaseExecute, PurchaseCanExecute);
        }

        public ICommand ChangePlanCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand AddDaysCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand PurchaseCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangePlanExecute()
        {
            try
            {
                // A null LicenseInfoAnswer throws here; that exception, like any failure to start
                // explorer.exe, is only logged as a warning.
                Process.Start("explorer.exe", LicenseProvider.LicenseInfoAnswer.ChangeSubscriptionPlanUrl);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", e, null, Level.Warning);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddDaysExecute()
        {
            try
            {
                Process.Start("explorer.exe", LicenseProvider.LicenseInfoAnswer.ExtendSubscriptionUrl);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", e, null, Level.Warning);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PurchaseExecute()
        {
            try
            {
                // The purchase link comes from the trial answer, not the licence answer.
                Process.Start("explorer.exe", LicenseProvider.TrialInfoAnswer.PurchaseUrl);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in SubscriptionViewModel", e, null, Level.Warning);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ChangePlanCanExecute()
        {
            // Changing plan needs a subscription that is active now.
            return IsSubscriptionActive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddDaysCanExecute()
        {
            // Adding days is allowed for an active or an expired subscription.
            return IsSubscriptionActive || IsSubscriptionExpired;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PurchaseCanExecute()
        {
            // Purchase is enabled only while no subscription, active or expired, was seen.
            return !IsSubscriptionPurchasedOnce;
        }
    }
}
