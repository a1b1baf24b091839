using System;
using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>A client's type, address and UUID, as AddClient takes them and GetClientInfo gives them back.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct ClientInfo
    {
        public ClientType type;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string ip;
        public Guid guid;
    }
}
