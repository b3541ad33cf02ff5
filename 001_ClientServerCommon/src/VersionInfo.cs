using ProtoBuf;

namespace ClientServerCommon
{
  #region VersionInfoRequest

  [ProtoContract]
  [PacketType( PacketTypes.VersionInfoRequest )]
  public class VersionInfoRequest : IRequestClientPacket<VersionInfo>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }

    [ProtoMember( 2 )]
    public string CurrentClientVersion { get; set; }
  }

  #endregion

  #region VersionInfo

  /// <summary>
  /// The server's word on the client's version: the current one, and whether the client's is no
  /// longer supported or must be updated.
  /// </summary>
  [ProtoContract]
  [PacketType( PacketTypes.VersionInfo )]
  public class VersionInfo
  {
    [ProtoMember( 1 )]
    public string CurrentVersion;

    [ProtoMember( 2 )]
    public bool IsRequired;

    [ProtoMember( 3 )]
    public bool IsUnsupported;
  }

  #endregion
}
