namespace ClientServerCommon
{
  /// <summary>
  /// Told when requests to the server start failing and when the connection is back.
  /// </summary>
  public interface IConnectionObserver
  {
    void OnConnectionLost();

    void OnReconnected();
  }
}
