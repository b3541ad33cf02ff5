namespace ClientServerCommon
{
  /// <summary>
  /// Type id of each packet on the wire: the field number of its length prefix.
  /// </summary>
  public enum PacketTypes
  {
    EncryptedCliendPacket = 1,
    AssymetricOpenedKeyRequest = 2,
    AssymetricOpenedKeyAnswer = 3,
    ApplicationClosingPost = 4,
    LastUpdateFileRequest = 5,
    BetaSerialVerifyRequest = 6,
    BetaSerialVerifyAnswer = 7,
    AffiliateTransanctionsRequest = 8,
    AffiliateTransanctionsAnswer = 9,
    LicenseInfoRequest = 10,
    LicenseInfoAnswer = 11,
    VersionInfoRequest = 12,
    VersionInfo = 13,
    TrialInfoRequest = 14,
    TrialInfoAnswer = 15,
    PokerMasterLicenseRequest = 16,
    PokerMasterLicenseAnswer = 17,
    TableTitleDataRequest = 18,
    TableTitleData = 19,
  }
}
