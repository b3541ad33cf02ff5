using ProtoBuf;

namespace ClientServerCommon
{
  /// <summary>
  /// One affiliate transaction in AffiliateTransanctionsAnswer.
  /// </summary>
  [ProtoContract]
  public class AffiliateTransanctionData
  {
  }
}
