/*
 * Sets up the licensed connection to the server: it registers a fingerprint provider, builds a
 * message client for the address read from servers.txt, and wraps that client in an encrypted
 * sender. The sender's packet header carries the fingerprint, serial key, machine name, used packs
 * and version. Both values are logged, and the sender is registered for later lookup.
 */
using System;
using System.Runtime.CompilerServices;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Telemetry;

namespace ZenreVex
{
    public class LicenseModule
    {
        private readonly int _serversCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            // This must come first, because the Workflow.Get calls below resolve this same
            // instance.
            Workflow.RegisterInstance<IFingerPrintProvider>(new FingerPrintProvider());
            LogSessions.Main.LogString("FingerPrint", Workflow.Get<IFingerPrintProvider>().GetFingerPrint());

            // The first read of ServerInfo parses servers.txt, so a missing or blank file throws
            // here, before anything is registered.
            var twcs = new MessageSenderClient(ServersProvider.ServerInfo.ServerIp, ServersProvider.ServerInfo.Port,
                _serversCount);

            var encryptedMessageSender = new EncryptedMessageSender(
                twcs,
                LogSessions.Network,
                new ClientPacketHeader(Workflow.Get<IFingerPrintProvider>().GetFingerPrint(),
                    SerialKeyProvider.SerialKey,
                    null,
                    Environment.MachineName, 
                    PacksProvider.UsedPacksIds,
                    VersionProvider.Version),
                Telemetric.Main
            );

            // The log records only whether a key exists, never the key's value.
            LogSessions.Main.LogString("SerialKey", SerialKeyProvider.SerialKey.HasValue ? "<set>" : null);
            LogSessions.Main.LogString("Environment.MachineName", Environment.MachineName);

            // The sender is registered under both its concrete type and the interface, so either
            // lookup returns the same object.
            Workflow.RegisterInstance(encryptedMessageSender);
            Workflow.RegisterInstance<IEncryptedMessageSender>(encryptedMessageSender);
        }
    }
}
