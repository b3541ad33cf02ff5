/*
 * Runs a real license server on a loopback port and drives it with an encrypted client. The client
 * must first exchange keys, which gives it a session id, before its requests are answered. The
 * tests check the answers this server gives when no licence exists and that a key request fails
 * with no listener. They also check that after a restart the client exchanges keys again and
 * reports the lost and restored connection to its observer.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ClientServerCommon;
using Gurock.SmartInspect;
using Xunit;

namespace CalsaLia.Tests.ClientServerCommon
{
    public class LicenseServerTests
    {
        /// <summary>
        /// Records connection callbacks in order, so the test can check that lost comes before
        /// back.
        /// </summary>
        class Observer : IConnectionObserver
        {
            public readonly List<string> Events = new List<string>();
            public void OnConnectionLost() => Events.Add("lost");
            public void OnReconnected() => Events.Add("back");
        }

        static EncryptedMessageSender Sender(int port) =>
            new EncryptedMessageSender(new MessageSenderClient("127.0.0.1", port, 0), SiAuto.Main,
                new ClientPacketHeader("fp", null, null, "pc", null, null), null);

        [Fact]
        public void KeyExchangeThenVersionIsCurrentAndLicencesAreRefused()
        {
            // Port 0 lets the system pick a free port; the test reads the bound one back from
            // server.Port.
            using (var server = new LicenseServer.Server(0))
            {
                server.Start();
                var sender = Sender(server.Port);

                // Must run before any Request: it fills in Header.SessionId, which starts out null
                // in Sender.
                Assert.True(sender.RequestKey());
                Assert.NotNull(sender.Header.SessionId);

                var version = sender.Request(new VersionInfoRequest { CurrentClientVersion = "3.2.1.208" });
                // The server echoes the client's version as current, so no update is required and
                // the version is not unsupported.
                Assert.Equal("3.2.1.208", version.CurrentVersion);
                Assert.False(version.IsRequired);
                Assert.False(version.IsUnsupported);

                // With no licence the subscription is null, the trial is inactive, the add-on
                // answer is empty and any table is out of licence limits.
                Assert.Null(sender.Request(new LicenseInfoRequest()).SubscriptionInfo(sender.Decryptor));
                Assert.False(sender.Request(new TrialInfoRequest()).TrialInfo(sender.Decryptor).IsActive);
                var addOn = sender.Request(new PokerMasterLicenseRequest());
                Assert.Null(addOn.TrialInfo(sender.Decryptor));
                Assert.Null(addOn.PokerMasterSubscriptionInfo(sender.Decryptor));
                Assert.True(sender.Request(new TableTitleDataRequest { RoomId = 10, TableTitle = "t" }).IsOutOfLicenseLimits);
            }
        }

        [Fact]
        public void KeyRequestFailsWhenNoServerListens()
        {
            // Binds a system-chosen port and releases it at once, so the port is very likely free
            // with nothing listening on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Assert.False(Sender(port).RequestKey());
        }

        [Fact]
        public void RequestAfterServerRestartExchangesKeysAgainAndTellsTheObserver()
        {
            int port;
            EncryptedMessageSender sender;
            // The first server is disposed here, leaving the sender with a session that no longer
            // exists.
            using (var server = new LicenseServer.Server(0))
            {
                server.Start();
                port = server.Port;
                sender = Sender(port);
                Assert.True(sender.RequestKey());
            }

            // The new server knows nothing of the old session, so the first try goes unanswered.
            using (var server = new LicenseServer.Server(port))
            {
                server.Start();
                var observer = new Observer();

                // RequestUntilConnected keeps trying until it gets an answer, exchanging keys
                // again on the way; the echoed version shows that the request itself got through.
                Assert.Equal("2", sender.RequestUntilConnected(new VersionInfoRequest { CurrentClientVersion = "2" }, observer).CurrentVersion);
                Assert.Equal(new[] { "lost", "back" }, observer.Events);
            }
        }
    }
}
