using System;
using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary> TCP session parameters structure. Contains the required values for calling the SessionInitializeTCPSession API.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCPSessionParams
    {
        public const int MAX_PWD_LENGTH = 32;
        public const int MIN_PWD_LENGTH = 8;
        public const int MAX_USERNAME_LENGTH = 32;

        /// <summary>
        /// Sequential layout with Pack = 1 and LPStr marshal the fields as ANSI strings with no
        /// padding. A default instance leaves both strings null until their setters run.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        string userName;
        /// <summary>The user name used to open the session. May be empty; up to 32 characters.</summary>
        public string user_name
        {
            get
            {
                return this.userName;
            }
            // Null and empty both become "". Any other value is checked only against the
            // 32-character maximum.
            set
            {
                // -- May be empty
                if (string.IsNullOrEmpty(value))
                    this.userName = "";
                else
                {
                    this.userName = value;
                    if (this.userName.Length > MAX_USERNAME_LENGTH)
                        throw new ArgumentException("Argument error - Username can contain up to 32 characters.");
                }
            }
        }

        [MarshalAs(UnmanagedType.LPStr)]
        string userPswd;
        /// <summary>The password used to open the session. May be empty; otherwise 8 to 32 characters.</summary>
        public string user_pswd
        {
            get
            {
                return this.userPswd;
            }
            set
            {
                // -- May be empty string
                if (String.IsNullOrEmpty(value))
                    this.userPswd = "";
                else
                {
                    this.userPswd = value;
                    // The 8 to 32 length rule applies only to a non-empty password. For example,
                    // "abc" throws here, while "" is accepted.
                    if (this.userPswd.Length < MIN_PWD_LENGTH || this.userPswd.Length > MAX_PWD_LENGTH)
                        throw new ArgumentException("Argument error - password must contain between 8 to 32 characters");
                }
            }
        }
    }
}
