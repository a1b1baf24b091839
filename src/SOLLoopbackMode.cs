namespace Intel.Management.Redirection
{
    /// <summary>SOL loopback: None sends text to the client; LocalEcho returns sent text as incoming text.</summary>
    public enum SOLLoopbackMode
    {
        None,
        LocalEcho
    }
}
