using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>The state wanted for the IDE-R drives, floppy (drive0) and cdrom (drive1): 1 enabled, 0 disabled.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IDERDeviceCmd
    {
        public byte floppy;
        public byte cdrom;
    }
}
