using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ClientServerCommon;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    /// <summary>
    /// The licence server's answers about the trial and the subscription, read at start, and the
    /// rules that say which hands and packs they cover.
    /// </summary>
    public class LicenseProvider
    {
        public static TrialInfoAnswer TrialInfoAnswer;

        public static LicenseInfoAnswer LicenseInfoAnswer;

        /// <summary>
        /// Reads the encrypted parts of the answers; set from the sender after the key exchange.
        /// </summary>
        public static RSACryptoServiceProvider Decryptor;

        /// <summary>
        /// Whether the hand lies within what the user may use: everything during a running trial,
        /// the subscription's stakes while it runs, otherwise only the free stakes (tournaments up
        /// to 13$, limit big blinds up to 2, no-limit big blinds up to 0.25), as the HUD applies
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Hits(Hand hand, TrialInfo trial, SubscriptionInfo subscription)
        {
            if (trial != null && trial.IsActive && trial.DateEnds > DateTime.Now)
                return true;

            if (subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now)
            {
                if (hand.IsTourney)
                    return hand.TournamentInfo.BuyIn * 100.0 <= subscription.MaxBuyinInCents;

                return hand.BBAmount * 100.0 <= (hand.IsLimit ? subscription.LimCashMaxBb : subscription.NlCashMaxBb);
            }

            if (hand.IsTourney)
                return hand.TournamentInfo.BuyIn * 100.0 <= 1300.0;

            return hand.BBAmount * 100.0 <= (hand.IsLimit ? 200.0 : 25.0);
        }

        /// <summary>
        /// A pack is usable when it was bought, or its subscription has not expired.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPackPurchased(string packId)
        {
            PurchasedPacksInfo packs = LicenseInfoAnswer?.PurchasedPacksInfo(Decryptor);

            return packs != null && packs.IsPackPurchased(packId, out DateTime? _);
        }
    }
}
