using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>The figures of the current or last IDE-R session.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IDERStatistics
    {
        /// <summary>The device-state commands sent in the session.</summary>
        public uint commands_sent;
    }
}
