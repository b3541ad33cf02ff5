using System;
using System.IO;
using ClientServerCommon;
using Gurock.SmartInspect;
using Xunit;

namespace CalsaLia.Tests.Start
{
    /// <summary>
    /// Tests of what the start-up reads from the licence-server stand-in. Config files go to a
    /// temporary working directory.
    /// </summary>
    public abstract class StandInTests : IDisposable
    {
        private readonly string _workDir = Path.Combine(Path.GetTempPath(), "standin_" + Guid.NewGuid().ToString("N"));
        private readonly string _oldWorkDir = Environment.CurrentDirectory;

        protected StandInTests()
        {
            Directory.CreateDirectory(_workDir);
            Environment.CurrentDirectory = _workDir;
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = _oldWorkDir;
            Directory.Delete(_workDir, true);
        }

        /// <summary>
        /// A sender to the started stand-in, past its key exchange.
        /// </summary>
        protected static EncryptedMessageSender Connect(LicenseServer.Server server)
        {
            var sender = new EncryptedMessageSender(new MessageSenderClient("127.0.0.1", server.Port, 0), SiAuto.Main,
                new ClientPacketHeader("fp", null, null, "pc", null, null), null);
            Assert.True(sender.RequestKey());
            return sender;
        }
    }
}
