/*
 * Checks the encrypted request path end to end. A request is encrypted for the server's public
 * key, signed with the client's private key, serialized with its type id and read back, then
 * verified and decrypted. Other cases show that a wrong key, altered data or a null argument is
 * refused, and that a key request's signature covers the key it carries. A last case shows that a
 * licence answer's subscription, encrypted for the client, decrypts with the client's key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
using Xunit;

namespace CalsaLia.Tests.ClientServerCommon
{
    public class EncryptedPacketTests
    {
        /// <summary>
        /// Passed both to Encrypt and to DecryptData in every test, so both ends use one value.
        /// </summary>
        static readonly byte[] Iv = new byte[16];
        /// <summary>
        /// Each test instance gets fresh RSA key pairs: clientKey signs and opens what is sealed
        /// for the client, and serverKey opens what is sealed for the server.
        /// </summary>
        readonly RSACryptoServiceProvider clientKey = new RSACryptoServiceProvider();
        readonly RSACryptoServiceProvider serverKey = new RSACryptoServiceProvider();

        static ClientPacketHeader Header() =>
            new ClientPacketHeader("fp", Guid.NewGuid(), Guid.NewGuid(), "pc", new System.Collections.Generic.List<string> { "pack1" }, new Version(3, 2, 1));

        // As on the wire: the packet length-prefixed with its type id, read back by that id.
        static object OverWire(object packet)
        {
            var bytes = ProtoHelper.SerializeWithLengthPrefix(packet, TypeIdHelper.GetTypeId(packet));
            using (var stream = new MemoryStream(bytes))
                return TypeIdHelper.Deserialize(stream);
        }

        /// <summary>
        /// Encrypts for the server using only its exported public key, so the packet never holds
        /// the server's private half. It then signs with the client's private key and sends the
        /// result over the wire, and the cast checks that the type id restores an EncryptedPacket.
        /// </summary>
        EncryptedPacket Encrypted(object request) =>
            (EncryptedPacket)OverWire(EncryptedPacket.Encrypt(request, Guid.NewGuid(), AssymetricCryptHelper.GetPublicCryptor(AssymetricCryptHelper.ExportPublicKey(serverKey)), Iv).Sign(clientKey));

        [Fact]
        public void RequestRoundTripsThroughSerializationAndEncryption()
        {
            var header = Header();
            var packet = Encrypted(new VersionInfoRequest { Header = header, CurrentClientVersion = "3.2.1" });

            // Verification uses the client's public key alone, as the receiving side would hold
            // it.
            Assert.True(packet.Verify(AssymetricCryptHelper.GetPublicCryptor(AssymetricCryptHelper.ExportPublicKey(clientKey))));
            var request = Assert.IsType<VersionInfoRequest>(packet.DecryptData(serverKey, Iv));
            Assert.Equal("3.2.1", request.CurrentClientVersion);
            Assert.Equal(header.SessionId, request.Header.SessionId);
            Assert.Equal(header.SerialKey, request.Header.SerialKey);
            Assert.Equal(new[] { "pack1" }, request.Header.UsedPacksIds);
            // The Version(3, 2, 1) given to the header comes back as the string 3.2.1.
            Assert.Equal("3.2.1", request.Header.Version);
        }

        [Fact]
        public void TamperedOrWronglyKeyedPacketIsRejected()
        {
            var packet = Encrypted(new LicenseInfoRequest { Header = Header() });
            // A fresh key pair unrelated to either party.
            var otherKey = new RSACryptoServiceProvider();

            // Signed by someone else.
            Assert.False(packet.Verify(otherKey));
            // Sealed for another key (which exception depends on how far the garbage gets).
            Assert.ThrowsAny<Exception>(() => packet.DecryptData(otherKey, Iv));
            // Data changed after signing.
            packet.Data[packet.Data.Length / 2] ^= 1;
            // Flipping one bit of the middle byte is enough to break the client's signature.
            Assert.False(packet.Verify(clientKey));

            // A null key, a null request and a null Iv are each refused with
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => packet.DecryptData(null, Iv));
            Assert.Throws<ArgumentNullException>(() => EncryptedPacket.Encrypt(null, Guid.Empty, serverKey, Iv));
            Assert.Throws<ArgumentNullException>(() => EncryptedPacket.Encrypt(new LicenseInfoRequest(), Guid.Empty, serverKey, null));
        }

        [Fact]
        public void KeyRequestSignatureCoversTheKey()
        {
            // The request is signed with the key pair whose public part it carries, so a receiver
            // can check it with nothing but the key in the message.
            var request = (AssymetricOpenedKeyRequest)OverWire(new AssymetricOpenedKeyRequest
            {
                Header = Header(),
                Key = AssymetricCryptHelper.ExportPublicKey(clientKey)
            }.Sign(clientKey));
            var sender = AssymetricCryptHelper.GetPublicCryptor(request.Key);

            Assert.True(request.Verify(sender));
            // Changing the key's last byte after signing must fail verification even against the
            // cryptor built before the change, so the key bytes are part of what is signed.
            request.Key[request.Key.Length - 1] ^= 1;
            Assert.False(request.Verify(sender));
        }

        [Fact]
        public void LicenceAnswerReadsTheSubscriptionSealedForTheClient()
        {
            var subscription = new SubscriptionInfo { IsActive = true, DateEnds = new DateTime(2030, 1, 2), NlCashMaxBb = 50, MaxBuyinInCents = 900 };
            // In RSACryptoServiceProvider, Encrypt with false selects PKCS#1 v1.5 padding rather
            // than OAEP; the answer must then decrypt with the client's private key.
            var answer = (LicenseInfoAnswer)OverWire(new LicenseInfoAnswer
            {
                SubscriptionInfoEncrypted = AssymetricCryptHelper.GetPublicCryptor(AssymetricCryptHelper.ExportPublicKey(clientKey))
                    .Encrypt(ProtoHelper.SerializeToBytes(subscription), false)
            });

            var read = answer.SubscriptionInfo(clientKey);
            Assert.True(read.IsActive);
            Assert.Equal(50, read.NlCashMaxBb);
            Assert.Equal(900, read.MaxBuyinInCents);
            Assert.Equal(subscription.DateEnds, read.DateEnds);
            // An answer with no encrypted subscription gives null rather than throwing.
            Assert.Null(new LicenseInfoAnswer().SubscriptionInfo(clientKey));
        }
    }
}
