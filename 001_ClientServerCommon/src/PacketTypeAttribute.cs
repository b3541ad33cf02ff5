using System;

namespace ClientServerCommon
{
  /// <summary>
  /// Names the type id a packet class is sent under.
  /// </summary>
  [AttributeUsage( AttributeTargets.Class, Inherited = false )]
  public class PacketTypeAttribute : Attribute
  {
    public PacketTypes PacketType { get; }

    public PacketTypeAttribute( PacketTypes packetType )
    {
      PacketType = packetType;
    }
  }
}
