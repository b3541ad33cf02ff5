using System;
using System.IO;
using ProtoBuf;

namespace Common
{
  /// <summary>
  /// protobuf-net serialization to and from byte arrays; the length-prefixed form carries a type id
  /// as its field number, so the reader can tell which class follows.
  /// </summary>
  public static class ProtoHelper
  {
    public static byte[] SerializeToBytes<T>( T data )
    {
      using( var stream = new MemoryStream() )
      {
        Serializer.Serialize( stream, data );
        return stream.ToArray();
      }
    }

    public static string SerializeToString<T>( T data )
    {
      return Convert.ToBase64String( SerializeToBytes( data ) );
    }

    public static T Deserialize<T>( byte[] data )
    {
      using( var stream = new MemoryStream( data ) )
        return Serializer.Deserialize<T>( stream );
    }

    public static byte[] SerializeWithLengthPrefix( object data, int typeId )
    {
      using( var stream = new MemoryStream() )
      {
        Serializer.NonGeneric.SerializeWithLengthPrefix( stream, data, PrefixStyle.Base128, typeId );
        return stream.ToArray();
      }
    }

    /// <summary>
    /// Reads one length-prefixed object; null when the stream is at its end or the type id is unknown.
    /// </summary>
    public static object DeserializeWithLengthPrefix( Stream stream, Func<int, Type> typeResolver )
    {
      object data;
      return Serializer.NonGeneric.TryDeserializeWithLengthPrefix( stream, PrefixStyle.Base128, typeId => typeResolver( typeId ), out data )
        ? data
        : null;
    }
  }
}
