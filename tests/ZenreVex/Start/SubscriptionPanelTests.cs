/*
 * Checks SubscriptionViewModel against licence answers held in static properties of
 * LicenseProvider, PokerMasterLicenseProvider and PacksProvider, all set before the view model is
 * built. One test takes those answers from a local LicenseServer that grants nothing. The other
 * registers repositories holding pack-linked entities and builds a purchased-packs answer by hand.
 * Dispose clears every static answer and the used pack ids, so no later test sees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientServerCommon;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.License;
using ZenreVex.Model;
using Xunit;

namespace CalsaLia.Tests.Start
{
    /// <summary>
    /// The main window's subscription panel, from the licence answers as the start-up stores them.
    /// </summary>
    public class SubscriptionPanelTests : StandInTests
    {
        public override void Dispose()
        {
            LicenseProvider.TrialInfoAnswer = null;
            LicenseProvider.LicenseInfoAnswer = null;
            LicenseProvider.Decryptor = null;
            PokerMasterLicenseProvider.PokerMasterLicenseAnswer = null;
            PacksProvider.UsedPacksIds.Clear();
            base.Dispose();
        }

        [Fact]
        public void ThePanelShowsEveryLicenceRefused()
        {
            // The server lives only inside the using block: the answers are requested before it is
            // disposed, and the view model works from the stored answers afterwards.
            using (var server = new LicenseServer.Server(0))
            {
                server.Start();
                var sender = Connect(server);
                // The connection's decryptor is stored alongside the answers that came over it.
                LicenseProvider.Decryptor = sender.Decryptor;
                LicenseProvider.TrialInfoAnswer = sender.Request(new TrialInfoRequest());
                LicenseProvider.LicenseInfoAnswer = sender.Request(new LicenseInfoRequest());
                PokerMasterLicenseProvider.PokerMasterLicenseAnswer = sender.Request(new PokerMasterLicenseRequest());
            }

            var panel = new SubscriptionViewModel();

            Assert.False(panel.IsTrialActive);
            // With no licence granted, the trial counts as expired and no subscription as ever
            // held, so the panel falls back to the lowest limits below.
            Assert.True(panel.IsTrialExpired);
            Assert.False(panel.IsSubscriptionActive);
            Assert.False(panel.IsSubscriptionExpired);
            Assert.False(panel.IsAllLimitsAvailable);
            Assert.Equal(new[] { "NL25", "Lim 1/2", "9$ tournaments" },
                new[] { panel.NLMaxLimitString, panel.LimMaxLimitString, panel.TourneyMaxLimitString });
            // Only buying is offered.
            Assert.True(panel.PurchaseCommand.CanExecute(null));
            Assert.False(panel.AddDaysCommand.CanExecute(null));
            Assert.False(panel.ChangePlanCommand.CanExecute(null));
            Assert.True(panel.PurchasedPackages.IsEmpty);
            // No add-on licence: its panel stays hidden, and it offers buying.
            Assert.False(panel.PokerMasterSubscription.IsRelevantToUser);
            Assert.Equal(0, panel.PokerMasterSubscription.DaysLeft);
            Assert.True(panel.PokerMasterSubscription.PurchaseCommand.CanExecute(null));
            Assert.False(panel.PokerMasterSubscription.ExtendCommand.CanExecute(null));
        }

        /// <summary>
        /// Makes a JSON-backed repository at the paths PathsProvider gives for T, fills it, and
        /// registers it in Workflow so code that looks up Repository&lt;T&gt; gets this one.
        /// </summary>
        private static Repository<T> Register<T>(params T[] entities) where T : MultiEntity
        {
            var repository = new Repository<T>(new SaveLoadObjectJson(), PathsProvider.GetAbsoluteDir<T>(),
                PathsProvider.GetExtension<T>(), PathsProvider.BinDirectory);
            foreach (T entity in entities)
                repository.AddObject(entity);
            Workflow.RegisterInstance(repository);
            return repository;
        }

        [Fact]
        public void PacksInUseAreSentAndBoughtOrSubscribedOnesListed()
        {
            // An empty filter repository is registered as well, next to the stat, HUD and popup
            // ones.
            Register<Filter>();
            Register(new ExpressionStat { Id = 1, PackId = "p1", PackName = "Pack one" });
            Register(new HudProfile { Id = 2, PackId = "p1", PackName = "Pack one" }, new HudProfile { Id = 3, Name = "mine" });
            Register(new PopupProfile { Id = 4, PackId = "p2", PackName = "Pack two" });

            // Read twice, yet p1 shows up once even though two entities and two reads name it; the
            // HUD profile without a PackId adds nothing.
            PacksProvider.ReadUsedPacksIds();
            PacksProvider.ReadUsedPacksIds();
            Assert.Equal(new[] { "p1", "p2" }, PacksProvider.UsedPacksIds.OrderBy(x => x));

            // A real licence server's answer: p1 bought, p2 subscribed for 10 more days, p3's
            // subscription over.
            var packs = new PurchasedPacksInfo(new List<string> { "p1" }, new[]
            {
                new SubscribedPackInfo { PackId = "p2", DateExpired = DateTime.Now.AddDays(10) },
                new SubscribedPackInfo { PackId = "p3", DateExpired = DateTime.Now.AddDays(-1) }
            });
            // ProtoHelper serialises the packs info into the licence answer's bytes, where the
            // view model reads it.
            LicenseProvider.LicenseInfoAnswer = new LicenseInfoAnswer { PurchasedPacksSerialized = ProtoHelper.SerializeToBytes(packs) };

            List<PurchasedPackageInfo> listed = new SubscriptionViewModel().PurchasedPackages.Packages;

            // Packs are named by the PackName of the registered entities; p3's subscription is
            // over, so it is not listed.
            Assert.Equal(new[] { "Pack one", "Pack two" }, listed.Select(x => x.Name));
            Assert.True(listed[0].IsLifetime);
            Assert.False(listed[1].IsLifetime);
            // A DateExpired ten days ahead gives 10 days left.
            Assert.Equal(10, listed[1].DaysLeft);
        }
    }
}
