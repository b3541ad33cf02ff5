/*
 * Wraps client packets in an encrypted, signed envelope and sends them through a
 * MessageSenderClient, after a handshake that swaps RSA public keys with the server. RequestKey
 * must succeed first. It makes a fresh client key pair and sends the public half, signed. On a
 * verified answer it stores the server's public key and the session id, which WrapEncrypt and
 * Request then use for every packet. Request and Post stamp the shared Header on packets that lack
 * one, and the UntilConnected variants repeat the handshake and retry while notifying an observer.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using ProtoBuf;

using Console = System.Console;
using Type = System.Type;
using System.Security.Cryptography;
using Gurock.SmartInspect;

using Microsoft.ApplicationInsights;

namespace ClientServerCommon {
    public class EncryptedMessageSender : IEncryptedMessageSender
    {
        /// <summary>
        /// Shared by every packet sent without its own header; each successful handshake overwrites
        /// its SessionId.
        /// </summary>
        ClientPacketHeader header;
        public ClientPacketHeader Header
        {
            get { return header; }
            set { header = value; }
        }

        readonly MessageSenderClient messageSenderClient;
		readonly Session log;
        private readonly TelemetryClient telemetry;

        /// <summary>
        /// The client's own key pair: it signs outgoing envelopes and decrypts answers, and every
        /// RequestKey call replaces it.
        /// </summary>
        private RSACryptoServiceProvider mclientKeyDecryptor;
        public RSACryptoServiceProvider Decryptor
        {
            get { return mclientKeyDecryptor; }    
        }


        /// <summary>
        /// Built from the key in the server's handshake answer; it checks server signatures and
        /// encrypts outgoing data, and it stays null until an answer arrives.
        /// </summary>
        private RSACryptoServiceProvider mserverKeyEncryptor;
        public RSACryptoServiceProvider Encryptor
        {
            get { return mserverKeyEncryptor; }
        }

        /// <summary>
        /// Stays Guid.Empty until a handshake answer verifies.
        /// </summary>
        Guid symmetricSessionId;

        readonly byte[] symmetricKey;

        public EncryptedMessageSender(MessageSenderClient messageSenderClient, Session log, ClientPacketHeader header, TelemetryClient telemetry)
        {
            this.messageSenderClient = messageSenderClient;
            this.log = log;
            this.header = header;
            this.telemetry = telemetry;
            symmetricKey = new byte[16]; // init vector placeholder
        }

        /// <summary>
        /// If the first attempt succeeds, the observer hears nothing; otherwise it gets
        /// OnConnectionLost, the handshake repeats without delay until it succeeds, and then it
        /// gets OnReconnected.
        /// </summary>
        public async Task RequestKeyUntilConnectedAsync(IConnectionObserver observer)
        {
            if (await RequestKeyAsync())
                return;

            if (observer != null)
                observer.OnConnectionLost();
            while (!await RequestKeyAsync())
            {
            }
            if (observer != null)
                observer.OnReconnected();
        }

        public void RequestKeyUntilConnected(IConnectionObserver observer)
        {
            if (RequestKey())
                return;

            if (observer != null) observer.OnConnectionLost();
            while (!RequestKey())
            {
            }

            if (observer != null)
                observer.OnReconnected();
        }

        public async Task<bool> RequestKeyAsync()
        {
            // Runs the blocking handshake on a pool thread so the caller can await it.
            return await Task.Factory.StartNew(() => RequestKey());
        }

        public bool RequestKey()
        {
            var sw = Stopwatch.StartNew();

            try
            {
                // A new pair on every attempt, so a retry never reuses keys from a failed
                // handshake.
                mclientKeyDecryptor = new RSACryptoServiceProvider();
                var query = new AssymetricOpenedKeyRequest()
                {
                    Header = Header,
                    Key = AssymetricCryptHelper.ExportPublicKey(mclientKeyDecryptor),
                }.Sign(mclientKeyDecryptor);

                // A null answer skips the block below and ends as a failed request.
                var answer = messageSenderClient.Request<AssymetricOpenedKeyAnswer>(query);
                if (answer != null)
                {
                    mserverKeyEncryptor = AssymetricCryptHelper.GetPublicCryptor(answer.Key);
                    // The answer must be signed by the same key it carries; otherwise the session
                    // id is ignored.
                    if (answer.Verify(mserverKeyEncryptor))
                    {
                        symmetricSessionId = answer.SessionId;

                        // Writing the id into the shared Header makes later header-less packets
                        // carry the new session.
                        Header.SessionId = symmetricSessionId;
                        log.WatchString("SessionId", symmetricSessionId.ToString());

                        telemetry?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, sw.Elapsed, null, true);

                        return true;
                    }
                    else 
                    {
                        telemetry?.TrackEvent("Failed to decrypt received public key");
                        telemetry?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, sw.Elapsed, null, false);

                        return false;
                    }
                }

            }
            catch (IOException ioe)
            {
                log.LogException("Can't get public key due to timeout", ioe);
            }
            catch (Exception e)
            {
                log.LogException("can't get public key", e);
            }
            // Reached after a null answer or any caught exception; both are recorded as a failed
            // request.
            telemetry?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, sw.Elapsed, null, false);

            return false;
        }

        /// <summary>
        /// A null answer or any exception leads to OnConnectionLost, a repeated handshake and a
        /// recursive retry, so this returns only with a non-null answer; the observer can hear
        /// OnConnectionLost twice when the first handshake also fails.
        /// </summary>
        public async Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
        {
            TAnswer answer = default(TAnswer);
            try
            {
                answer = await RequestAsync(packet);
            }
            catch (Exception e)
            {
                log?.LogException($"in RequestUntilConnectedAsync<{typeof(TAnswer)}", e);
            }

            if (answer != null)
                return answer;

            if (observer != null) observer.OnConnectionLost();

            // Setting up a new session first means the retried packet is encrypted with fresh keys
            // and a new session id.
            await RequestKeyUntilConnectedAsync(observer);

            if (observer != null) observer.OnReconnected();

            return await RequestUntilConnectedAsync(packet, observer);
        }

        public TAnswer RequestUntilConnected<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
        {
            TAnswer answer = default(TAnswer);
            try
            {
                answer = Request(packet);
            }
            catch (Exception e)
            {
                log?.LogException($"in RequestUntilConnected<{typeof(TAnswer)}", e);
            }

            if (answer != null)
                return answer;

            if (observer != null) observer.OnConnectionLost();
            

            RequestKeyUntilConnected(observer);

            if (observer != null) observer.OnReconnected();

            return RequestUntilConnected(packet, observer);
        }

        public async Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            return await Task.Factory.StartNew(() => Request(packet));
        }

        /// <summary>
        /// Encrypts and signs the packet, sends it, checks the server's signature on the reply,
        /// then decrypts it with the client key.
        /// </summary>
        public TAnswer Request<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            if (packet.Header == null)
                packet.Header = Header;

            var sw = Stopwatch.StartNew();
            var requestStartTime = DateTime.Now;

            try
            {
                log.IncCounter("R." + packet.GetType().Name);
                log.LogObject(Level.Verbose, "R." + packet.GetType(), packet);

                // The envelope is encrypted for the server key and signed with the client key, so
                // the handshake must have completed first.
                var encryptedPacket = WrapEncrypt(packet);
                var answerEncrypted = (EncryptedPacket)messageSenderClient.Request(encryptedPacket);

                // A reply with a bad signature gives default(TAnswer) rather than an exception,
                // which the UntilConnected callers treat as a lost connection.
                if (answerEncrypted.Verify(mserverKeyEncryptor))
                {
                    var answer = (TAnswer)(answerEncrypted?.DecryptData(mclientKeyDecryptor, symmetricKey));
                    sw.Stop();
                    if (answer != null)
                    {
                        log.IncCounter("A." + answer.GetType().Name);
                        log.LogObject(Level.Verbose, "A." + answer.GetType().Name, answer);
                        log.WatchInt(Level.Verbose, "Request Time (ms)", (Int32)sw.Elapsed.TotalMilliseconds);
                    }

                    return answer;
                }
                else
                    return default(TAnswer);
            }
            catch (IOException ioe)
            {
                log.LogException("Timeout reached in EncryptedMessageSender.Request", ioe);
                throw;
            }
        }

        /// <summary>
        /// One-way send: no answer is read and nothing is verified, and any exception from
        /// encryption or sending reaches the caller.
        /// </summary>
        public void Post(IClientPacket packet)
        {
            if (packet.Header == null)
                packet.Header = Header;

            log.IncCounter("Post." + packet.GetType().Name);
            log.LogObject(Level.Verbose, "Post." + packet.GetType(), packet);
            var encrypted = WrapEncrypt(packet);

            messageSenderClient.Post(encrypted);
        }

        EncryptedPacket WrapEncrypt(IPacket packet)
        {
            // The envelope is encrypted first and then signed, so the signature covers the
            // encrypted bytes.
            return EncryptedPacket.Encrypt(packet, symmetricSessionId, mserverKeyEncryptor, symmetricKey).Sign(mclientKeyDecryptor);
        }
    }
}
