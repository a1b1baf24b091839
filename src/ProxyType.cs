namespace Intel.Management.Redirection
{
    /// <summary>The proxy a TCP session goes through.</summary>
    public enum ProxyType
    {
        NoProxy
    }
}
