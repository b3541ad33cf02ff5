using System;
using ProtoBuf;

namespace ClientServerCommon
{
  /// <summary>
  /// The subscription the server grants, sent RSA-encrypted inside LicenseInfoAnswer. Stakes are in
  /// cents; int.MaxValue in NlCashMaxBb means no cap.
  /// </summary>
  [ProtoContract]
  public class SubscriptionInfo
  {
    [ProtoMember( 1 )]
    public bool IsActive;

    [ProtoMember( 2 )]
    public DateTime DateEnds;

    [ProtoMember( 3 )]
    public int NlCashMaxBb;

    [ProtoMember( 4 )]
    public int LimCashMaxBb;

    [ProtoMember( 5 )]
    public int MaxBuyinInCents;

    [ProtoMember( 6 )]
    public bool IsEmpty;

    [ProtoMember( 7 )]
    public bool IsSymmetric;
  }
}
