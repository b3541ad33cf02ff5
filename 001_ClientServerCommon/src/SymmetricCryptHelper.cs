using System.IO;
using System.Security.Cryptography;

namespace ClientServerCommon
{
  /// <summary>
  /// AES (Rijndael, CBC, PKCS7 padding) with a given key and init vector.
  /// </summary>
  public static class SymmetricCryptHelper
  {
    public static byte[] Encrypt( byte[] data, byte[] key, byte[] iv )
    {
      using( var aes = new RijndaelManaged { Key = key, IV = iv } )
      using( var encryptor = aes.CreateEncryptor() )
        return encryptor.TransformFinalBlock( data, 0, data.Length );
    }

    public static byte[] Decrypt( byte[] data, byte[] key, byte[] iv )
    {
      using( var aes = new RijndaelManaged { Key = key, IV = iv } )
      using( var decryptor = aes.CreateDecryptor() )
        return decryptor.TransformFinalBlock( data, 0, data.Length );
    }

    /// <summary>
    /// Decrypts a packet written by ProtoHelper.SerializeWithLengthPrefix and reads it as the class
    /// its type id names.
    /// </summary>
    public static object DecryptAndDeserialize( byte[] data, byte[] key, byte[] iv )
    {
      using( var stream = new MemoryStream( Decrypt( data, key, iv ) ) )
        return TypeIdHelper.Deserialize( stream );
    }
  }
}
