using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ClientServerCommon
{
  /// <summary>
  /// Maps packet classes to their type ids (from PacketTypeAttribute) and back.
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
  }
}
