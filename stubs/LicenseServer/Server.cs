// Stand-in for the licence server (outside code that can't be had). It speaks the protocol of
// ClientServerCommon's EncryptedMessageSender on 127.0.0.1: the key exchange works, a version request
// is answered "this version is current", and every trial, licence and add-on licence request is
// refused (no trial, no subscription), and every table is out of the licence's limits. It grants
// nothing, so every licence check stays in force.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using ClientServerCommon;
using Common;

namespace LicenseServer
{
    public class Server : IDisposable
    {
        // The init vector EncryptedMessageSender encrypts with.
        static readonly byte[] Iv = new byte[16];

        readonly TcpListener listener;
        readonly ConcurrentDictionary<Guid, ClientSession> sessions = new ConcurrentDictionary<Guid, ClientSession>();
        Thread acceptThread;

        class ClientSession
        {
            public RSACryptoServiceProvider ServerKey;
            public RSACryptoServiceProvider ClientKey;
        }

        /// <summary>
        /// Listens on 127.0.0.1 at the given port once started; port 0 takes a free one (see Port).
        /// </summary>
        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "LicenseServer" };
            acceptThread.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            acceptThread?.Join(5000);
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return; // stopped
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        // One packet a connection; a packet that fails its checks is dropped unanswered.
        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 30000;
                    var stream = client.GetStream();
                    var answer = Answer(TypeIdHelper.Deserialize(stream));
                    if (answer == null)
                        return;
                    var data = ProtoHelper.SerializeWithLengthPrefix(answer, TypeIdHelper.GetTypeId(answer));
                    stream.Write(data, 0, data.Length);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("LicenseServer: " + e.Message);
                }
            }
        }

        object Answer(object packet)
        {
            var keyRequest = packet as AssymetricOpenedKeyRequest;
            if (keyRequest != null)
                return ExchangeKeys(keyRequest);

            var encrypted = packet as EncryptedPacket;
            ClientSession session;
            if (encrypted == null || !sessions.TryGetValue(encrypted.SessionId, out session) || !encrypted.Verify(session.ClientKey))
                return null;

            var answer = Answer(encrypted.DecryptData(session.ServerKey, Iv), session.ClientKey);
            if (answer == null)
                return null; // a post, or a request this stand-in has no answer for
            return EncryptedPacket.Encrypt(answer, encrypted.SessionId, session.ClientKey, Iv).Sign(session.ServerKey);
        }

        object ExchangeKeys(AssymetricOpenedKeyRequest request)
        {
            var clientKey = AssymetricCryptHelper.GetPublicCryptor(request.Key);
            if (!request.Verify(clientKey))
                return null;

            var session = new ClientSession { ServerKey = new RSACryptoServiceProvider(), ClientKey = clientKey };
            var sessionId = Guid.NewGuid();
            sessions[sessionId] = session;
            return new AssymetricOpenedKeyAnswer
            {
                SessionId = sessionId,
                Key = AssymetricCryptHelper.ExportPublicKey(session.ServerKey)
            }.Sign(session.ServerKey);
        }

        static object Answer(object request, RSACryptoServiceProvider clientKey)
        {
            var versionRequest = request as VersionInfoRequest;
            if (versionRequest != null)
                return new VersionInfo { CurrentVersion = versionRequest.CurrentClientVersion };

            // No trial: an ended one, which the client reads without a null check.
            if (request is TrialInfoRequest)
                return new TrialInfoAnswer
                {
                    TrialInfoEncrypted = clientKey.Encrypt(ProtoHelper.SerializeToBytes(new TrialInfo { IsActive = false, DateEnds = DateTime.MinValue }), false)
                };

            // No subscription, no add-on trial or subscription: the encrypted parts stay null.
            if (request is LicenseInfoRequest)
                return new LicenseInfoAnswer();
            if (request is PokerMasterLicenseRequest)
                return new PokerMasterLicenseAnswer();

            // Without a licence every table is out of its limits, so no title parser is named.
            var titleRequest = request as TableTitleDataRequest;
            if (titleRequest != null)
                return new TableTitleData { TableTitle = titleRequest.TableTitle, IsOutOfLicenseLimits = true };

            return null;
        }
    }
}
