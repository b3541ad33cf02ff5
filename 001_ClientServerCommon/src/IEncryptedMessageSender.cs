using System.Security.Cryptography;

namespace ClientServerCommon
{
  public interface IEncryptedMessageSender
  {
    RSACryptoServiceProvider Decryptor { get; }

    TAnswer RequestUntilConnected<TAnswer>( IRequestClientPacket<TAnswer> packet, IConnectionObserver observer );
  }
}
