/*
 * Sends a purchased-packs record through protobuf inside a licence answer and checks how bought
 * packs and dated subscriptions combine into the active set and into the expiry of each pack.
 */
using System;
using System.Collections.Generic;
using ClientServerCommon;
using Common;
using Xunit;

namespace CalsaLia.Tests.ClientServerCommon
{
    public class PurchasedPacksInfoTests
    {
        [Fact]
        public void PurchasedAndUnexpiredSubscribedPacksAreActiveAfterTheWire()
        {
            var future = DateTime.Now.AddDays(3);
            var past = DateTime.Now.AddDays(-3);
            // bought is both purchased and subscribed with a past date, so the test shows which of
            // the two wins.
            var sent = new PurchasedPacksInfo(new List<string> { "bought" }, new[]
            {
                new SubscribedPackInfo { PackId = "bought", DateExpired = past },
                new SubscribedPackInfo { PackId = "running", DateExpired = future },
                new SubscribedPackInfo { PackId = "ended", DateExpired = past },
            });
            // The test passes null to PurchasedPacksInfo, so reading this field needs no key.
            var info = new LicenseInfoAnswer { PurchasedPacksSerialized = ProtoHelper.SerializeToBytes(sent) }.PurchasedPacksInfo(null);

            // A subscription to a bought pack is dropped.
            Assert.Equal(new[] { "running", "ended" }, info.SubscribedPacks.ConvertAll(x => x.PackId));
            // Active means purchased, or subscribed with a future expiry: bought counts despite
            // its past date, and ended does not.
            Assert.Equal(new[] { "bought", "running" }, info.GetActivePacksIds());

            DateTime? expires;
            Assert.True(info.IsPackPurchased("bought", out expires));
            // A purchase reports DateTime.MaxValue. A subscription reports its own date even when
            // it is already past, and an unknown pack gives null.
            Assert.Equal(DateTime.MaxValue, expires);
            Assert.True(info.IsPackPurchased("running", out expires));
            Assert.Equal(future, expires);
            Assert.False(info.IsPackPurchased("ended", out expires));
            Assert.Equal(past, expires);
            Assert.False(info.IsPackPurchased("unknown", out expires));
            Assert.Null(expires);
        }
    }
}
