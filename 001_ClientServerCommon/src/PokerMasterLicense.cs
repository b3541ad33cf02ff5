using System;
using System.Security.Cryptography;
using Common;
using Gurock.SmartInspect;
using ProtoBuf;

namespace ClientServerCommon
{
  #region PokerMasterLicenseRequest

  [ProtoContract]
  [PacketType( PacketTypes.PokerMasterLicenseRequest )]
  public class PokerMasterLicenseRequest : IRequestClientPacket<PokerMasterLicenseAnswer>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }
  }

  #endregion

  #region PokerMasterLicenseAnswer

  /// <summary>
  /// The add-on licence: its trial and its subscription, each RSA-encrypted for the client, null
  /// when there is none.
  /// </summary>
  [ProtoContract]
  [PacketType( PacketTypes.PokerMasterLicenseAnswer )]
  public class PokerMasterLicenseAnswer
  {
    [ProtoMember( 1 )]
    public byte[] TrialInfoEncrypted;

    [ProtoMember( 2 )]
    public byte[] SubscriptionInfoEncrypted;

    [ProtoMember( 3 )]
    public string PurchaseUrl;

    public PokerMasterTrialInfo TrialInfo( RSACryptoServiceProvider cryptor )
    {
      if( TrialInfoEncrypted == null )
        return null;
      return ProtoHelper.Deserialize<PokerMasterTrialInfo>( cryptor.Decrypt( TrialInfoEncrypted, false ) );
    }

    public PokerMasterSubscriptionInfo PokerMasterSubscriptionInfo( RSACryptoServiceProvider cryptor )
    {
      if( SubscriptionInfoEncrypted == null )
        return null;
      return ProtoHelper.Deserialize<PokerMasterSubscriptionInfo>( cryptor.Decrypt( SubscriptionInfoEncrypted, false ) );
    }

    public void Log( Session log, RSACryptoServiceProvider cryptor )
    {
      log.LogObject( "PokerMasterTrialInfo", TrialInfo( cryptor ) );
      log.LogObject( "PokerMasterSubscriptionInfo", PokerMasterSubscriptionInfo( cryptor ) );
    }
  }

  [ProtoContract]
  public class PokerMasterTrialInfo
  {
    [ProtoMember( 1 )]
    public bool IsActive;

    [ProtoMember( 2 )]
    public DateTime DateEnds;

    [ProtoMember( 3 )]
    public bool IsManualMiningAllowed;

    public int DaysLeft
    {
      get { return (int) Math.Max( 0, Math.Round( ( DateEnds - DateTime.Now ).TotalDays ) ); }
    }
  }

  [ProtoContract]
  public class PokerMasterSubscriptionInfo
  {
    [ProtoMember( 1 )]
    public bool IsActive;

    [ProtoMember( 2 )]
    public DateTime DateEnds;

    [ProtoMember( 3 )]
    public bool IsHyper;

    [ProtoMember( 4 )]
    public int NlCashMaxBb;

    [ProtoMember( 5 )]
    public bool IsManualMiningEnabled;

    [ProtoMember( 6 )]
    public bool IsDynamicsEnabled;

    public int DaysLeft
    {
      get { return (int) Math.Max( 0, Math.Round( ( DateEnds - DateTime.Now ).TotalDays ) ); }
    }
  }

  #endregion
}
