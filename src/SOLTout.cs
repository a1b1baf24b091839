/*
 * Lays out five ushort values in declared order with Pack = 1, ten bytes in all; GetDefaultSOLTout
 * supplies the values the SOL opens use.
 */
using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>SOL session timeouts and the heartbeat interval.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SOLTout
    {
        public ushort tx_over_timeout;
        public ushort tx_buf_timeout;
        public ushort hb_interval;
        public ushort fifo_rx_flush_timeout;
        public ushort rx_timeout;
    }
}
