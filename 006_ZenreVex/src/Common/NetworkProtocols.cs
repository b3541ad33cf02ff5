namespace ZenreVex.Common
{
    /// <summary> The transport protocol of a local connection. </summary>
    public enum NetworkProtocols
    {
        Tcp,
        Udp
    }
}
