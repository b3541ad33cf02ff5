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
  /// The server's word on the client's version: the current one, whether the client's is no
  /// longer supported or must be updated, and the web addresses of the news and of the installer.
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

    [ProtoMember( 4 )]
    public string NewsFeedUrl;

    [ProtoMember( 5 )]
    public string UpdateUrl;
  }

  #endregion
}
