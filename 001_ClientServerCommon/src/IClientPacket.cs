namespace ClientServerCommon
{
  /// <summary>
  /// A packet sent by the client; the sender fills in its header when it is null.
  /// </summary>
  public interface IClientPacket : IPacket
  {
    ClientPacketHeader Header { get; set; }
  }
}
