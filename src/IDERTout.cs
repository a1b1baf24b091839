using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>IDE-R session timeouts: receive, transmit and heartbeat.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IDERTout
    {
        public ushort rx_timeout;
        public ushort tx_timeout;
        public ushort hb_timeout;
    }
}
