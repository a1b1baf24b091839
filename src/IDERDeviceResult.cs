using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>The state of the IDE-R drives, floppy (drive0) and cdrom (drive1), after a device command: 1 enabled, 0 disabled.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IDERDeviceResult
    {
        public byte floppy;
        public byte cdrom;
    }
}
