namespace ZenreVex.Common
{
    /// <summary>
    /// The transport protocol of a local socket.
    /// </summary>
    public enum NetworkProtocols
    {
        Tcp,
        Udp
    }
}
