using System.Security.Cryptography;

namespace ClientServerCommon
{
  /// <summary>
  /// RSA public keys as the bytes sent in the key exchange.
  /// </summary>
  public static class AssymetricCryptHelper
  {
    public static byte[] ExportPublicKey( RSACryptoServiceProvider cryptor )
    {
      return cryptor.ExportCspBlob( false );
    }

    public static RSACryptoServiceProvider GetPublicCryptor( byte[] publicKey )
    {
      var cryptor = new RSACryptoServiceProvider();
      cryptor.ImportCspBlob( publicKey );
      return cryptor;
    }
  }
}
