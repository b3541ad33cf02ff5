namespace ClientServerCommon
{
  /// <summary>
  /// Any object sent to the server inside an encrypted packet.
  /// </summary>
  public interface IPacket
  {
  }
}
