using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>The features a client supports, a byte each: 1 supported, 0 not.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FeaturesSupported
    {
        public byte ider_redirection;
        public byte ider_recovery;
        public byte sol_redirection;
        public byte power_management;
        public byte device_management;
    }
}
