using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ProtoBuf;

namespace ClientServerCommon
{
  /// <summary>
  /// Maps packet classes to their type ids (from PacketTypeAttribute) and back; a packet on the
  /// wire is written by ProtoHelper.SerializeWithLengthPrefix with its type id as field number.
  /// </summary>
  public static class TypeIdHelper
  {
    static readonly Dictionary<int, Type> types = typeof( TypeIdHelper ).Assembly.GetTypes()
      .Where( t => t.GetCustomAttribute<PacketTypeAttribute>() != null )
      .ToDictionary( t => (int) t.GetCustomAttribute<PacketTypeAttribute>().PacketType );

    public static int GetTypeId( object data )
    {
      var attribute = data.GetType().GetCustomAttribute<PacketTypeAttribute>();
      if( attribute == null )
        throw new ArgumentException( "no PacketTypeAttribute on " + data.GetType(), "data" );
      return (int) attribute.PacketType;
    }

    public static Type GetType( int typeId )
    {
      Type type;
      return types.TryGetValue( typeId, out type ) ? type : null;
    }

    /// <summary>
    /// Reads one length-prefixed packet as the class its type id names; null when the stream is at
    /// its end or the type id is unknown.
    /// </summary>
    public static object Deserialize( Stream stream )
    {
      object data;
      return Serializer.NonGeneric.TryDeserializeWithLengthPrefix( stream, PrefixStyle.Base128, GetType, out data )
        ? data
        : null;
    }
  }
}
