using ProtoBuf;

namespace ClientServerCommon
{
  #region TableTitleDataRequest

  /// <summary>
  /// Asks the server which title parser a room's tables need.
  /// </summary>
  [ProtoContract]
  [PacketType( PacketTypes.TableTitleDataRequest )]
  public class TableTitleDataRequest : IRequestClientPacket<TableTitleData>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }

    [ProtoMember( 2 )]
    public int RoomId { get; set; }

    [ProtoMember( 3 )]
    public string TableTitle { get; set; }
  }

  #endregion

  #region TableTitleData

  /// <summary>
  /// What a table title tells of its game; as the server's answer, TypeName names the parser class
  /// to use, unless the table is out of the licence's limits. Amounts are in cents.
  /// </summary>
  [ProtoContract]
  [PacketType( PacketTypes.TableTitleData )]
  public class TableTitleData
  {
    [ProtoMember( 1 )]
    public string TableTitle { get; set; }

    [ProtoMember( 2 )]
    public string TableName { get; set; }

    [ProtoMember( 3 )]
    public bool IsCap { get; set; }

    [ProtoMember( 4 )]
    public bool IsTourney { get; set; }

    [ProtoMember( 5 )]
    public bool IsZoom { get; set; }

    [ProtoMember( 6 )]
    public bool IsLimit { get; set; }

    [ProtoMember( 7 )]
    public bool IsPotLimit { get; set; }

    [ProtoMember( 8 )]
    public bool IsOmaha { get; set; }

    [ProtoMember( 9 )]
    public bool IsHoldem { get; set; }

    [ProtoMember( 10 )]
    public double? BuyinInCents { get; set; }

    [ProtoMember( 11 )]
    public double BBAmount { get; set; }

    [ProtoMember( 12 )]
    public string TypeName { get; set; }

    [ProtoMember( 13 )]
    public bool IsOutOfLicenseLimits { get; set; }
  }

  #endregion
}
