// Stand-in for the licence server (outside code that can't be had). It speaks the protocol of
// ClientServerCommon's EncryptedMessageSender on 127.0.0.1: the key exchange works, a version request
// is answered "this version is current", and every trial, licence and add-on licence request is
// refused (no trial, no subscription, no packs), and every table is out of the licence's limits. It
// grants nothing, so every licence check stays in force.
// It is also the web server of the news and of the installer, which the version answer names: on a
// second port of 127.0.0.1 it serves the files beside it (news.json, CalsaLiaSetup.exe) over HTTP.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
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
        readonly TcpListener webListener = new TcpListener(IPAddress.Loopback, 0);
        readonly string filesDirectory = AppDomain.CurrentDomain.BaseDirectory;
        readonly ConcurrentDictionary<Guid, ClientSession> sessions = new ConcurrentDictionary<Guid, ClientSession>();
        Thread acceptThread;
        Thread webAcceptThread;

        class ClientSession
        {
            public RSACryptoServiceProvider ServerKey;
            public RSACryptoServiceProvider ClientKey;
        }

        /// <summary>
        /// Listens on 127.0.0.1 at the given port once started; port 0 takes a free one (see Port).
        /// The web side takes a free port of its own (see WebAddress).
        /// </summary>
        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>
        /// The address of the web side once started, ending in '/'.
        /// </summary>
        public string WebAddress => "http://127.0.0.1:" + ((IPEndPoint)webListener.LocalEndpoint).Port + "/";

        public void Start()
        {
            listener.Start();
            webListener.Start();
            acceptThread = new Thread(() => AcceptLoop(listener, Serve)) { IsBackground = true, Name = "LicenseServer" };
            acceptThread.Start();
            webAcceptThread = new Thread(() => AcceptLoop(webListener, ServeFile)) { IsBackground = true, Name = "LicenseServer web" };
            webAcceptThread.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            webListener.Stop();
            acceptThread?.Join(5000);
            webAcceptThread?.Join(5000);
        }

        static void AcceptLoop(TcpListener from, Action<TcpClient> serve)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = from.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return; // stopped
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => serve(client));
            }
        }

        // An HTTP GET of a file beside this program, by its name; anything else is not found.
        void ServeFile(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 30000;
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                        // the headers say nothing this server needs
                    }

                    string path = request.Length > 1 && request[0] == "GET"
                        ? Path.Combine(filesDirectory, Path.GetFileName(Uri.UnescapeDataString(request[1])))
                        : null;
                    bool found = path != null && File.Exists(path);
                    byte[] body = found ? File.ReadAllBytes(path) : new byte[0];
                    string status = found ? "200 OK" : "404 Not Found";
                    string type = found && path.EndsWith(".json") ? "application/json; charset=utf-8" : "application/octet-stream";
                    byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("LicenseServer web: " + e.Message);
                }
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

            var answer = Answer(encrypted.DecryptData(session.ServerKey, Iv), session.ClientKey, WebAddress);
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

        static object Answer(object request, RSACryptoServiceProvider clientKey, string webAddress)
        {
            var versionRequest = request as VersionInfoRequest;
            if (versionRequest != null)
                return new VersionInfo
                {
                    CurrentVersion = versionRequest.CurrentClientVersion,
                    NewsFeedUrl = webAddress + "news.json",
                    UpdateUrl = webAddress + "CalsaLiaSetup.exe"
                };

            // No trial: an ended one, which the client reads without a null check.
            if (request is TrialInfoRequest)
                return new TrialInfoAnswer
                {
                    TrialInfoEncrypted = clientKey.Encrypt(ProtoHelper.SerializeToBytes(new TrialInfo { IsActive = false, DateEnds = DateTime.MinValue }), false)
                };

            // No subscription, no add-on trial or subscription: the encrypted parts stay null; no
            // pack is bought or subscribed.
            if (request is LicenseInfoRequest)
                return new LicenseInfoAnswer
                {
                    PurchasedPacksSerialized = ProtoHelper.SerializeToBytes(new PurchasedPacksInfo(new List<string>(), new SubscribedPackInfo[0]))
                };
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
