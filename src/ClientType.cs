namespace Intel.Management.Redirection
{
    /// <summary>How the SDK connects to a client: plain TCP or TLS.</summary>
    public enum ClientType
    {
        Uknown,
        Tcp,
        Tls
    }
}
