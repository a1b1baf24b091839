using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>The SDK version that Init fills in.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IMRVersion
    {
        public ushort major;
        public ushort minor;
    }
}
