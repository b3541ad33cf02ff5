using System;
using System.IO;
using ZenreVex;
using Xunit;

namespace CalsaLia.Tests.Start
{
    /// <summary>
    /// The start asks for the licence when a serial key is stored, for the trial otherwise.
    /// </summary>
    public class SerialKeyProviderTests
    {
        [Fact]
        public void StoredKeyIsReadBackFromItsEncryptedFileAndAMissingFileMeansNoKey()
        {
            string file = Path.Combine(Path.GetTempPath(), "h006d-key-" + Guid.NewGuid().ToString("N"));
            Guid? before = SerialKeyProvider._serialKey;
            try
            {
                var key = Guid.NewGuid();
                SerialKeyProvider.SetSerialKey(key, file);

                Assert.Equal(key, SerialKeyProvider.ReadKey(file));
                Assert.Null(SerialKeyProvider.ReadKey(file + ".missing"));

                // A file that is not an encrypted key stops the start rather than passing as no key.
                File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
                Assert.ThrowsAny<Exception>(() => SerialKeyProvider.ReadKey(file));
            }
            finally
            {
                File.Delete(file);
                SerialKeyProvider._serialKey = before;
            }
        }
    }
}
