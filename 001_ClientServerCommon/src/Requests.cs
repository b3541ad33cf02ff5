/*
 * Defines the protobuf message contracts exchanged between client and server, each tagged with a
 * PacketTypes id. Requests carry a ClientPacketHeader and implement IRequestClientPacket with
 * their answer type as argument, pairing each request with the class sent back, while
 * IClientPacket marks messages with no bound answer. The key-exchange pair signs its Key bytes
 * with RSA over SHA-1, and LicenseInfoAnswer holds subscription and pack data that
 * PurchasedPacksInfo turns into the set of packs usable now.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
using ProtoBuf;

#endregion

namespace ClientServerCommon
{

  #region (Affiliate)TransanctionsAnswer

  [ProtoContract]
  [PacketType( PacketTypes.AffiliateTransanctionsAnswer )]
  public class AffiliateTransanctionsAnswer
  {
    [ProtoMember( 1 )]
    public List<AffiliateTransanctionData> Transanctions { get; set; }

    [ProtoMember( 2 )]
    public string Error { get; set; }
  }

  #endregion

  #region (Affiliate)TransanctionsRequest

  [ProtoContract]
  [PacketType( PacketTypes.AffiliateTransanctionsRequest )]
  public class AffiliateTransanctionsRequest : IRequestClientPacket<AffiliateTransanctionsAnswer>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }

    [ProtoMember( 2 )]
    public string AffiliateId { get; set; }
  }

  #endregion

  #region ApplicationClosingPost

  [PacketType( PacketTypes.ApplicationClosingPost )]
  [ProtoContract]
  public class ApplicationClosingPost : IClientPacket
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }
  }

  #endregion

  #region AssymetricOpenedKeyRequest

  [ProtoContract]
  [PacketType( PacketTypes.AssymetricOpenedKeyRequest )]
  public class AssymetricOpenedKeyRequest : IRequestClientPacket<AssymetricOpenedKeyAnswer>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }

    [ProtoMember( 2 )]
    public byte[] Key;

    [ProtoMember( 3 )]
    public byte[] Signature;

    public AssymetricOpenedKeyRequest Sign( RSACryptoServiceProvider privateDecryptor )
    {
      // The signature covers the Key bytes only, so Key must be set before Sign and not changed
      // afterwards; Header is outside it.
      Signature = privateDecryptor.SignData( Key, new SHA1CryptoServiceProvider() );
      return this;
    }

    public bool Verify( RSACryptoServiceProvider publicEncryptor )
    {
      return publicEncryptor.VerifyData( Key, new SHA1CryptoServiceProvider(), Signature );
    }
  }

  #endregion

  #region AssymetricOpenedKeyRequestAnswer

  [PacketType( PacketTypes.AssymetricOpenedKeyAnswer )]
  [ProtoContract]
  public class AssymetricOpenedKeyAnswer
  {
    [ProtoMember( 1 )]
    public Guid SessionId { get; set; }

    [ProtoMember( 2 )]
    public byte[] Key { get; set; }

    [ProtoMember( 3 )]
    public byte[] Signature { get; set; }

    public AssymetricOpenedKeyAnswer Sign( RSACryptoServiceProvider privateDecryptor )
    {
      // Same scheme as the request: only Key is signed, SessionId is not among the signed bytes.
      Signature = privateDecryptor.SignData( Key, new SHA1CryptoServiceProvider() );
      return this;
    }

    public bool Verify( RSACryptoServiceProvider publicEncryptor )
    {
      return publicEncryptor.VerifyData( Key, new SHA1CryptoServiceProvider(), Signature );
    }
  }

  #endregion

  #region BetaSerialVerifyAnswer

  [ProtoContract]
  [PacketType( PacketTypes.BetaSerialVerifyAnswer )]
  public class BetaSerialVerifyAnswer
  {
    [ProtoMember( 1 )]
    public bool IsActive;

    [ProtoMember( 2 )]
    public string InactiveReason;
  }

  #endregion

  #region BetaSerialVerifyRequest

  [PacketType( PacketTypes.BetaSerialVerifyRequest )]
  [ProtoContract]
  public class BetaSerialVerifyRequest : IRequestClientPacket<BetaSerialVerifyAnswer>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }

    [ProtoMember( 2 )]
    public string Serial { get; set; }
  }

  #endregion

  #region LastUpdateFileRequest

  /// <summary>
  /// Implements IClientPacket rather than IRequestClientPacket, so no answer type is bound to it
  /// here.
  /// </summary>
  [ProtoContract]
  [PacketType( PacketTypes.LastUpdateFileRequest )]
  public class LastUpdateFileRequest : IClientPacket
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header              { get; set; }
  }

  #endregion

  #region LicenseInfoRequest

  [ProtoContract]
  [PacketType( PacketTypes.LicenseInfoRequest )]
  public class LicenseInfoRequest : IRequestClientPacket<LicenseInfoAnswer>
  {
    [ProtoMember( 1 )]
    public ClientPacketHeader Header { get; set; }
  }

  #endregion

  #region LicenseInfoAnswer

  [ProtoContract]
  [PacketType( PacketTypes.LicenseInfoAnswer )]
  public class LicenseInfoAnswer
  {
    [ProtoMember( 1 )]
    public byte[] SubscriptionInfoEncrypted;

    [ProtoMember( 2 )]
    public byte[] PurchasedPacksSerialized;

    [ProtoMember( 3 )]
    public string ExtendSubscriptionUrl;

    [ProtoMember( 4 )]
    public string ChangeSubscriptionPlanUrl;

    /// <summary>
    /// Returns null when no subscription data was sent; otherwise the whole blob is RSA-decrypted
    /// in one call with PKCS#1 v1.5 padding, since the OAEP flag is false, and the plaintext is
    /// read as a protobuf SubscriptionInfo.
    /// </summary>
    public SubscriptionInfo SubscriptionInfo(RSACryptoServiceProvider cryptor)
    {
      if( SubscriptionInfoEncrypted == null )
        return null;
      return ProtoHelper.Deserialize<SubscriptionInfo>( cryptor.Decrypt( SubscriptionInfoEncrypted, false ) );
    }

    public PurchasedPacksInfo PurchasedPacksInfo( RSACryptoServiceProvider cryptor )
    {
      // The pack data is plain protobuf, read without any decryption.
      return ProtoHelper.Deserialize<PurchasedPacksInfo>( PurchasedPacksSerialized );
    }
  }

  [ProtoContract]
  public class PurchasedPacksInfo
  {
    [ProtoMember( 1 )]
    public List<string> PurchasedPacksIds;

    [ProtoMember( 2 )]
    public List<SubscribedPackInfo> SubscribedPacks;

    /// <summary>
    /// Starts both lists empty, so an instance made through this constructor never holds null
    /// lists.
    /// </summary>
    PurchasedPacksInfo()
    {
      PurchasedPacksIds = new List<string>();
      SubscribedPacks = new List<SubscribedPackInfo>();
    }

    public PurchasedPacksInfo( List<string> purchasedPacksIds, IEnumerable<SubscribedPackInfo> subscribedPacks )
    {
      PurchasedPacksIds = new List<string>();
      SubscribedPacks = new List<SubscribedPackInfo>();
      PurchasedPacksIds = purchasedPacksIds;
      // The predicate given to ToList is true only for packs absent from purchasedPacksIds, so a
      // pack bought outright is not also kept as a subscription.
      SubscribedPacks = subscribedPacks.ToList( x => !purchasedPacksIds.Contains( x.PackId ) );
    }

    public IEnumerable<string> GetActivePacksIds()
    {
      // Union drops duplicates, so an id that is both purchased and actively subscribed is
      // returned once; expired subscriptions are left out.
      return PurchasedPacksIds.Union( SubscribedPacks.Where( x => x.IsActiveNow )
                                                     .Select( x => x.PackId ) );
    }

    /// <summary>
    /// Purchased packs never expire and report DateTime.MaxValue; a subscribed pack reports its
    /// DateExpired even once passed, then returning false; an unknown id gives null and false.
    /// </summary>
    public bool IsPackPurchased( string packId, out DateTime? dateExpired )
    {
      if( PurchasedPacksIds.Contains( packId ) )
      {
        dateExpired = DateTime.MaxValue;
        return true;
      }
      var packInfo = SubscribedPacks.FirstOrDefault( x => x.PackId == packId );
      if( packInfo == null )
      {
        dateExpired = null;
        return false;
      }
      dateExpired = packInfo.DateExpired;
      // The >= comparison matches IsActiveNow, so a pack expiring exactly now still counts.
      return packInfo.DateExpired >= DateTime.Now;
    }
  }

  [ProtoContract]
  public class SubscribedPackInfo
  {
    [ProtoMember( 1 )]
    public string PackId;

    [ProtoMember( 2 )]
    public DateTime DateExpired;

    public bool IsActiveNow
    {
      get { return DateExpired >= DateTime.Now; }
    }

    public int DaysLeft
    {
      // Rounds the remaining days to the nearest whole number and clamps at zero: 2.6 days left
      // gives 3, 0.4 gives 0, and an expired pack gives 0 rather than a negative count.
      get { return (int) Math.Max( 0, Math.Round( ( DateExpired - DateTime.Now ).TotalDays ) ); }
    }
  }
  #endregion

}
