using System;
using System.Security.Cryptography;
using Common;
using ProtoBuf;

namespace ClientServerCommon
{
  #region TrialInfoRequest

  [ProtoContract]
  [PacketType( PacketTypes.TrialInfoRequest )]
  public class TrialInfoRequest : IRequestClientPacket<TrialInfoAnswer>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }
  }

  #endregion

  #region TrialInfoAnswer

  [ProtoContract]
  [PacketType( PacketTypes.TrialInfoAnswer )]
  public class TrialInfoAnswer
  {
    [ProtoMember( 1 )]
    public byte[] TrialInfoEncrypted;

    [ProtoMember( 2 )]
    public string PurchaseUrl;

    public TrialInfo TrialInfo( RSACryptoServiceProvider cryptor )
    {
      if( TrialInfoEncrypted == null )
        return null;
      return ProtoHelper.Deserialize<TrialInfo>( cryptor.Decrypt( TrialInfoEncrypted, false ) );
    }
  }

  [ProtoContract]
  public class TrialInfo
  {
    [ProtoMember( 1 )]
    public bool IsActive;

    [ProtoMember( 2 )]
    public DateTime DateEnds;

    public int DaysLeft
    {
      get { return (int) Math.Max( 0, Math.Round( ( DateEnds - DateTime.Now ).TotalDays ) ); }
    }
  }

  #endregion
}
