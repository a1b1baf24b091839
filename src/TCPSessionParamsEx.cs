using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>
    /// Extended TCP session parameters: a version, the user name and password of TCPSessionParams
    /// with its length rules, and the proxy type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCPSessionParamsEx
    {
        public uint version;

        TCPSessionParams tcpParams;
        /// <summary>The user name used to open the session, checked by TCPSessionParams.</summary>
        public string user_name
        {
            get { return this.tcpParams.user_name; }
            set { this.tcpParams.user_name = value; }
        }
        /// <summary>The password used to open the session, checked by TCPSessionParams.</summary>
        public string user_pswd
        {
            get { return this.tcpParams.user_pswd; }
            set { this.tcpParams.user_pswd = value; }
        }

        public ProxyType proxy_type;
    }
}
