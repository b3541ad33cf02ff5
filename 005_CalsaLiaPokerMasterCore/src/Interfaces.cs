using System;

namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// Decrypts the body of an SCPacket with the session's key; null when the key does not fit.
    /// </summary>
    public interface IPokerMasterBodyDecryptor
    {
        byte[] Decrypt(byte[] body, byte[] key);
    }

    public interface ILoggerPM
    {
        void LogMessage(string message);

        void LogWarning(string message);
    }

    /// <summary>
    /// The current time, so that tests can fix it.
    /// </summary>
    public interface IDateTimeNowProvider
    {
        DateTime DateTimeNow { get; }
    }
}
