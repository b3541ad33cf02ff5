using System;
using System.Runtime.CompilerServices;
using ClientServerCommon;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    /// <summary>
    /// Decides from trial and subscription state which features are allowed for a hand; dates are
    /// compared with local time.
    /// </summary>
    public class PokerMasterLicenseProvider
    {
        public static PokerMasterLicenseAnswer PokerMasterLicenseAnswer;

        #region Public Methods

        /// <summary>
        /// Определяет разрешено ли строить хад по тнебованиям лицензии
        /// </summary>
        /// <param name="hand">Данные о руке</param>
        /// <param name="license">Информация о лицензии</param>
        /// <param name="trial">Информация триале</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHudAllowed(HandInfo hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            // Tournament and cash checks both need the hand, so null is rejected before any trial
            // or license logic.
            if (hand == null)
                throw new ArgumentNullException(nameof(hand));

            // В турнирах хад строится всегда.
            if (hand.IsTourney)
                return true;

            // Если триал активен и он не закончился, то отображать.
            if(trial != null && trial.IsActive && DateTime.Now < trial.DateEnds)
                return true;

            // Большой блайнд для расчета
            double bb = hand.HasStraddle ? hand.Straddle : hand.BBAmount;

            // Если лицензия есть, но она не закочилась
            if (license != null && license.DateEnds > DateTime.Now)
            {
                // int.MaxValue marks an unlimited blind cap; otherwise the straddle, when present,
                // is the big blind checked against the cap, e.g. straddle 4 with cap 2 is denied.
                if (license.NlCashMaxBb != int.MaxValue)
                    return bb <= license.NlCashMaxBb;

                // Отображение в кешньых играх без ограничений на размер блайнда
                return true;
            }

            // Во всех остальных случаяк отображения нет.
            return false;
        }

        /// <summary>
        /// Определяет разрешен ли импорт руки по требованиям лицензии
        /// </summary>
        /// <param name="hand">Данные о руке</param>
        /// <param name="license">Информация о лицензии</param>
        /// <param name="trial">Информация триале</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHhSavingAllowed(HandInfo hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            // Saving requires both an active trial and manual mining allowed in it; any unexpired
            // license allows hero hands.
            if (hand == null)
                throw new ArgumentNullException(nameof(hand));

            // Если триал активен, не закончился и в нем разрешен ручной майнинг
            if(trial != null && trial.IsActive && trial.IsManualMiningAllowed && trial.DateEnds > DateTime.Now)
                return true;

            // Если лицензия есть, но она не закончилась
            if (license != null && license.DateEnds > DateTime.Now)
            {
                // Руки без героя сохраняются, только если в лицензии разрешен ручной майнинг
                if (!hand.HasHero)
                    return license.IsManualMiningEnabled;

                // Всегда разрешено сохранение рук с героем
                return true;
            }

            // Returned when there is no running trial and no unexpired license.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMiningImportAllowed(PokerMasterSubscriptionInfo license, PokerMasterSubscriptionInfo trial)
        {
            // Only an unexpired license with manual mining enabled allows import.
            return license != null && license.IsManualMiningEnabled && license.DateEnds > DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDynamicsEnabled(PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            // Any active, unexpired trial enables dynamics regardless of the license flag.
            if(trial != null && trial.IsActive && trial.DateEnds > DateTime.Now)
                return true;

            return license != null && license.IsDynamicsEnabled && license.DateEnds > DateTime.Now;
        }

        /// <summary>
        /// Unlike IsHhSavingAllowed, this requires the license to be active as well as unexpired,
        /// and the trial needs no mining flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsLicense(Hand hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            // Триал
            if (trial != null && trial.IsActive && trial.DateEnds > DateTime.Now)
                return true;

            // Лицензия
            if (license != null && license.IsActive && license.DateEnds > DateTime.Now)
            {
                // Руки без героя разрешены, только если в лицензии разрешен ручной майнинг
                if (!hand.HasHero)
                    return license.IsManualMiningEnabled;

                // Руки с героем разрешены всегда
                return true;
            }

            // Returned when there is no active trial and no active, unexpired license.
            return false;
        }

        #endregion
    }
}
