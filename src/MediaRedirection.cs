using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intel.Management.Redirection
{
    /// <summary>
    ///   This class encapsulates the methods that are used in managing Redirection Sessions.
    /// </summary>
    /// <remarks>
    ///  Managing Redirection Sessions have both Error Recovery and logging support built into them.
    ///  
    ///  The administrator has direct control over the level of logging that is provided.
    ///  
    ///  If an error occurs after initilization then the Close() function should be called before attempting to reinitialize a
    ///  session.
    ///  
    /// </remarks>
    public class MediaRedirection
    {
        /// <summary>
        /// This kernel32 function is used only to validate the two drive roots in
        /// IDEROpenTCPSession. The path is marshalled as an ANSI string.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern System.IO.DriveType GetDriveType([MarshalAs(UnmanagedType.LPStr)] string lpRootPathName);

        /// <summary>
        ///   This nested class contains the external functions needed to talk with the 32 bit managemewnt Engine 
        /// </summary>
        internal class Sdk32Bit
        {

            /// <summary>
            /// Sdk32Bit binds to imrsdk.dll and is used only when IntPtr.Size is not 8.
            /// </summary>
            [DllImport("imrsdk.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_Init(ref IMRVersion version, string ini_file);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_Close();

            [DllImport("imrsdk.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_AddClient(ClientType new_client_type, string client_ip, ref Guid guid, out uint new_client_id);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_RemoveClient(uint client_id);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_RemoveAllClients();

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_GetClientInfo(uint client_id, ref ClientInfo info);
            

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_IDERCloseSession(uint client_id);

            [DllImport("imrsdk.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_IDEROpenTCPSession(
                 uint client_id,
                 ref TCPSessionParams tcpParams,
                   ref IDERTout touts,
                   string drive0,
                   string drive1);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_IDEROpenTCPSessionEx(
                 uint client_id,
                 ref TCPSessionParamsEx tcpParams,
                   ref IDERTout touts,
                   string drive0,
                   string drive1);

            [DllImport("imrsdk.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_SetCertificateInfo(
                  string root_cert,
                  string private_cert,
                  string cert_pass);
            [DllImport("imrsdk.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_SetClientCertificate(
                  string common_name);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_SetAcceptSelfSignedCertificate(bool acceptSelfSignedCert);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_IDERGetDeviceState(
                 uint client_id,
                   ref IDERDeviceState state);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_IDERSetDeviceState(
                 uint client_id,
                 ref IDERDeviceCmd cmd,
                   ref IDERDeviceResult result);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_IDERGetSessionStatistics(
                 uint client_id,
                   ref IDERStatistics stat);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_IDERClientFeatureSupported(
                 uint client_id,
                   ref FeaturesSupported supported);

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_SOLOpenTCPSessionEx(
              uint client_id,
              ref TCPSessionParamsEx tcpParams,
              ref SOLTout touts,
              ref SOLLoopbackMode loopback);

            /// <summary>
            /// This declaration passes the session parameters and timeouts by value. Only the
            /// loopback mode is passed by reference.
            /// </summary>
            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_SOLOpenTCPSessionOOB(
              uint client_id,
              TCPSessionParamsEx tcpParams,
              SOLTout touts,
              ref SOLLoopbackMode loopback
            );

            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_SOLCloseSession(
                  uint client_id);

            /// <summary>
            /// len is the number of bytes from data that the native call is told to send.
            /// </summary>
            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_SOLSendText(
                 uint client_id,
                   Byte[] data,
                   int len);

            /// <summary>
            /// len is passed by reference: it goes in as the buffer length and comes back from the
            /// call.
            /// </summary>
            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_SOLReceiveText(
                 uint client_id,
                   Byte[] data,
                   ref int len);

            /// <summary>
            /// The text is written into the caller's StringBuilder, whose capacity sets how much
            /// the call can write.
            /// </summary>
            [DllImport("imrsdk.dll")]
            public static extern IMRResult IMR_GetErrorString(
                  IMRResult r,
                  [MarshalAs(UnmanagedType.LPStr)] StringBuilder str);
        }
        


        /// <summary>
        ///   This nested class contains the external functions needed to talk with the 64 bit managemewnt Engine 
        /// </summary>

        internal class Sdk64Bit
        {

            /// <summary>
            /// Sdk64Bit binds to imrsdk_x64.dll. It also declares IMR_SetOpt and IMR_GetOpt, which
            /// have no counterpart in Sdk32Bit.
            /// </summary>
            [DllImport("imrsdk_x64.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_Init(ref IMRVersion version, string ini_file);
            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_Close();
            [DllImport("imrsdk_x64.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_AddClient(ClientType new_client_type, string client_ip, ref Guid guid, out uint new_client_id);
            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_RemoveClient(uint client_id);
            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_RemoveAllClients();
            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_GetClientInfo(uint client_id, ref ClientInfo info);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_IDERCloseSession(
                  uint client_id);

            [DllImport("imrsdk_x64.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_IDEROpenTCPSession(
                  uint client_id,
                  ref TCPSessionParams tcpParams,
                  ref IDERTout touts,
                  string drive0,
                  string drive1);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_IDEROpenTCPSessionEx(
                  uint client_id,
                  ref TCPSessionParamsEx tcpParams,
                  ref IDERTout touts,
                  string drive0,
                  string drive1);

            [DllImport("imrsdk_x64.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_SetCertificateInfo(
                  string root_cert,
                  string private_cert,
                  string cert_pass);
            [DllImport("imrsdk_x64.dll", CharSet = CharSet.Ansi)]
            public static extern IMRResult IMR_SetClientCertificate(
                  string common_name);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_SetAcceptSelfSignedCertificate(bool acceptSelfSignedCert);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_IDERGetDeviceState(
                  uint client_id,
                  ref IDERDeviceState state);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_IDERSetDeviceState(
                  uint client_id,
                  ref IDERDeviceCmd cmd,
                  ref IDERDeviceResult result);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_IDERGetSessionStatistics(
                  uint client_id,
                  ref IDERStatistics stat);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_IDERClientFeatureSupported(
                  uint client_id,
                  ref FeaturesSupported supported);

            /// <summary>
            /// In this 64-bit declaration the parameters and timeouts are passed by value, while
            /// the 32-bit declaration passes them by reference. Only loopback is by reference here.
            /// </summary>
            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_SOLOpenTCPSessionEx(
              uint client_id,
              TCPSessionParamsEx tcpParams,
              SOLTout touts,
              ref SOLLoopbackMode loopback
            );

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_SOLOpenTCPSessionOOB(
              uint client_id,
              TCPSessionParamsEx tcpParams,
              SOLTout touts,
              ref SOLLoopbackMode loopback
            );

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_SOLCloseSession(
                  uint client_id);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_SOLSendText(
                  uint client_id,
                  Byte[] data,
                  int len);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_SOLReceiveText(
                  uint client_id,
                  Byte[] data,
                  ref int len);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_GetErrorString(
                  IMRResult r,
                  [MarshalAs(UnmanagedType.LPStr)] StringBuilder str);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_SetOpt(
                uint client_id,
                int optname,
                byte[] opvalue,
                int optlen);

            [DllImport("imrsdk_x64.dll")]
            public static extern IMRResult IMR_GetOpt(
                  uint client_id,
                  int optname,
                  byte[] opvalue,
                  ref int optlen);

        }

        /// <summary>
        ///   This function may be called for initializtion of the MRD Sdk using the designated configuration file.
        /// </summary>
        /// <param name="version"> outputs the SDK version and verification number </param>
        /// <remarks>
        ///  This function is required before any other SDK call is issued. if ini_file is NULL IMR_Init() will initialize the SDK
        ///  using the default ini_file (.\imr.ini).
        ///  
        ///  Success Codes: IMR_SUCCESS / IMR_ALREADY_INITIALIZED.
        ///  Failure Codes: IMR_UNSUPPORTED_PROTOCOL_VERSION / IMR_ENV_ERROR / IMR_INIT_FAILURE.
        /// </remarks>
        public IMRResult Init(out IMRVersion version)
        {
            // Passing null as the file means no file checks are made, and the native call receives
            // null.
            return Init(out version, null);
        }


        /// <summary>
        ///   This function may be called for initializtion of the MRD Sdk using the designated configuration file.
        /// </summary>
        /// <param name="version"> outputs the SDK version and verification number </param>
        /// <param name="iniFile"> a string containing the full path name of the required configuration file </param>
        /// <remarks>
        ///  This function is required before any other SDK call is issued. if ini_file is NULL IMR_Init() will initialize the SDK
        ///  using the default ini_file (.\imr.ini).
        ///  
        ///  Success Codes: IMR_SUCCESS / IMR_ALREADY_INITIALIZED.
        ///  Failure Codes: IMR_UNSUPPORTED_PROTOCOL_VERSION / IMR_ENV_ERROR / IMR_INIT_FAILURE.
        /// </remarks>
        public IMRResult Init(
              out IMRVersion version,
              string iniFile)
        {
            // The out value must be assigned before the native call, which takes it by reference
            // and fills it in.
            version = new IMRVersion();

            // A null iniFile skips the file checks and is passed to the native call as null. An
            // existing but zero-length file is rejected here rather than handed to the SDK.
            if (iniFile != null)
            {
                if (!System.IO.File.Exists(iniFile))
                {
                    throw new ArgumentException("File not found.");
                }

                if (new System.IO.FileInfo(iniFile).Length == 0)
                {
                    throw new ArgumentException("The selected file is empty.");
                }
            }

            // IntPtr.Size is 8 only in a 64-bit process, which cannot load a 32-bit native
            // library, so every wrapper branches on it and calls the matching imrsdk_x64.dll or
            // imrsdk.dll entry point.
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_Init(ref version, iniFile);
            }
            else
            {
                return Sdk32Bit.IMR_Init(ref version, iniFile);
            }
        }

        /// <summary>
        ///   This function frees internal resources used by the MRD Sdk.
        /// </summary>
        /// <remarks>
        ///  This function must be called once all intended MRD Sdk sessions had ended, and before unloading the DLL.
        ///  
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult Close()
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_Close();
            }
            else
            {
                return Sdk32Bit.IMR_Close();
            }
        }

        /// <summary>
        ///   This function enables adding a client to the list of clients managed by the MRD Sdk.
        /// </summary>
        /// <param name="clientInfo"> the redirection target information </param>
        /// <param name="clientId">outputs a unique indentifier of the newly created client</param>
        /// <remarks>
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult AddClient(ClientInfo clientInfo, out uint clientId)
        {
            // Only type, ip and guid are taken from clientInfo.
            return AddClient(clientInfo.type, clientInfo.ip, clientInfo.guid, out clientId);
        }


        /// <summary>
        ///   This function enables adding a client to the list of clients managed by the MRD Sdk.
        /// </summary>
        /// <param name="clientType"> the redirection target type </param>
        /// <param name="ip"> an IP address of the target </param>
        /// <param name="clientId">outputs a unique indentifier of the newly created client</param>
        /// <remarks>
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult AddClient(ClientType clientType, string ip, out uint clientId)
        {
            // When the target's UUID is not known, Guid.Empty is passed in its place.
            return AddClient(clientType, ip, Guid.Empty, out clientId);
        }


        /// <summary>
        ///   This function enables adding a client to the list of clients managed by the MRD Sdk.
        /// </summary>
        /// <param name="clientType"> the redirection target type </param>
        /// <param name="ip"> an IP address of the target </param>
        /// <param name="guid"> a binary value of the target's UUID as reported in SMBios </param>
        /// <param name="clientId">outputs a unique indentifier of the newly created client</param>
        /// <remarks>
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult AddClient(ClientType clientType, string ip, Guid guid, out uint clientId)
        {
            // Null and empty host names are rejected before the native call is made.
            if (string.IsNullOrEmpty(ip))
            {
                throw new ArgumentException("Argument error - Host name is null or an empty string.");
            }

            // Uri.CheckHostName returns Unknown for text that is neither a valid DNS name nor an
            // IP address, for example "bad host". Such names throw rather than reaching the SDK.
            UriHostNameType hostType = Uri.CheckHostName(ip);

            // Check for an Unknown Host Name
            if (hostType == UriHostNameType.Unknown)
            {
                throw new ArgumentException("Argument error - Unknown Host name.");
            } 

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_AddClient(clientType, ip, ref guid, out clientId);
            }
            else
            {
                return Sdk32Bit.IMR_AddClient(clientType, ip, ref guid, out clientId);
            }
        }


        /// <summary>
        ///   This function enables removing a client from the list of managed clients.
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the client to be removed, obtained during the client creation</param>
        /// <remarks>
        ///  If the client is engaged in an active session the redirection sessions will be closed forcefully.
        ///  This function does not close the redirection session to the client gracefully and should be normally
        ///  called after that session has finished or upon error. Otherwise, use the Maintenance session APIs to
        ///  close the redirection sessions gracefully.
        ///  
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult RemoveClient(uint clientId)
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_RemoveClient(clientId);
            }
            else
            {
                return Sdk32Bit.IMR_RemoveClient(clientId);
            }
        }

        /// <summary>
        ///   This function removes all of the managed clients.
        /// </summary>
        /// <remarks>
        ///  If a client is engaged in an active session the redirection sessions will be closed forcefully.
        ///  This function does not close the redirection session to the client gracefully and should be normally
        ///  called after that session has finished or upon error. Otherwise, use the Maintenance session APIs to
        ///  close the redirection sessions gracefully.
        ///  
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult RemoveAllClients()
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_RemoveAllClients();
            }
            else
            {
                return Sdk32Bit.IMR_RemoveAllClients();
            }
        }

        /// <summary>
        ///   retrieves information about a specific client (Target).
        /// </summary>
        /// <param name="hostUri"> could be one of the following:
        ///                                http(s)://IP or [FQDN], https requires the MEBX password to be previously set
        ///                                IP or FQDN
        /// </param>
        ///<returns>it returns ClientInfo class which contains client GUID; type, and IP</returns>
        /// <remarks>
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public ClientInfo GetClientInfo(Uri hostUri)
        {
          
            // A null Uri throws an ArgumentException here rather than a NullReferenceException on
            // hostUri.Host.
            if (hostUri == null) throw new ArgumentException("Invalid Argument - Invalid Uri");
            
            // This overload builds the info locally from the Uri and makes no SDK call, so the
            // guid is always Guid.Empty.
            ClientInfo info = new ClientInfo();
            info.guid = Guid.Empty;
            info.ip = hostUri.Host;
            info.type = ClientType.Uknown;

            // Scheme matching ignores case. Any scheme other than http or https leaves the type as
            // ClientType.Uknown.
            if (string.Compare(hostUri.Scheme, "https", true) == 0)
            {
                info.type = ClientType.Tls;
            } else if (string.Compare(hostUri.Scheme, "http", true) == 0)
            {
                    info.type = ClientType.Tcp;
            }

            return info;

        }

       
        /// <summary>
        ///   retrieves information about a specific client (Target).
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the client </param>
        /// <param name="info"> referencing an output structure which contains client GUID; type, and IP </param>
        /// <remarks>
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult GetClientInfo(uint clientId, out ClientInfo info)
        {
            // The out value is initialised because the native call receives it by reference and
            // fills it in.
            info = new ClientInfo();

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_GetClientInfo(clientId, ref info);
            }
            else
            {
                return Sdk32Bit.IMR_GetClientInfo(clientId, ref info);
            }

        }

        /// <summary>
        ///   This function creates a default TCPSessionParamsEx structure.
        /// </summary>
        public TCPSessionParamsEx CreateSessionParams()
        {
            return CreateSessionParams(String.Empty, String.Empty);
        }

        /// <summary>
        ///   This function creates a default TCPSessionParamsEx structure.
        /// </summary>
        /// <param name="user"> MEBX user name </param>
        /// <param name="password"> MEBX password </param>
        public TCPSessionParamsEx CreateSessionParams(string user, string password)
        {
            // Version 2 and NoProxy are the defaults. The one-argument-free overload passes empty
            // strings for the user name and password.
            return new TCPSessionParamsEx() { version = 2, user_name = user, user_pswd = password, proxy_type = ProxyType.NoProxy };
        }

        /// <summary>
        ///   This function creates a default IDERTout structure.
        /// </summary>
        public IDERTout GetDefaultIDERTout()
        {
            // tx_timeout is left at 0. rx_timeout and hb_timeout are set to 10000 and 5000.
            return new IDERTout() { rx_timeout = 10000, tx_timeout = 0, hb_timeout = 5000 };
        }

        /// <summary>
        ///   This function enables opening an IDER redirection session according to the provided parameters,
        ///   to the requested client.
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the client </param>
        /// <param name="tcpParams"> TCPSessionParamsEx structure that includes the parameters which will determine whether and how
        ///   will the TCP session be secured. <see cref="CreateSessionParams()" /> function will create a parameters structure with the default parameters.
        ///   By default user_name and user_pswd will be set to empty strings.
        ///   NOTE: This function will alter the value of the version member of the TCPSessionParamsEx structure if the value is 0.
        /// </param>
        /// <param name="touts"> required communication timeouts (default values could be generated through GetDefaultIDERTout) </param>
        /// <param name="drive0"> required virtual drive0 (Floppy) </param>
        /// <param name="drive1"> required virtual drive1 (CDROM) </param>
        /// <remarks>
        ///  Success Codes: IMR_SUCCESS / IMR_SESSION_ALREADY_USED / IMR_SUCCESS_USING_PSK / * ReadOnlyProtectionError.
        ///  all other error codes indicate a failure.
        ///  *ReadOnlyProtectionError - This is not an error. The users that have read-only permessions,
        ///    can use the IDE_R function to read the media and read data from it.
        ///    As those users do not have access to the write-protected correct attributes, incorrect attributes
        ///    will be sent to the "BIOS" .
        /// </remarks>
        public IMRResult IDEROpenTCPSession(
              uint clientId,
              TCPSessionParamsEx tcpParams,
              IDERTout touts,
              string drive0,
              string drive1)
        {
            
            // A backslash is appended so that a drive such as "D:" is checked as the root path
            // "D:\". Unknown and NoRootDirectory both reject the drive before any native call
            // is made.
            if(GetDriveType(drive0 + "\\") == System.IO.DriveType.Unknown || GetDriveType(drive0 + "\\") == System.IO.DriveType.NoRootDirectory)
            {
                throw new ArgumentException(drive0 + " - Is an invalid Drive.");
            } 
            
            // The CD drive gets the same root-path check as drive0. Both drives must pass before
            // the session is opened.
            if(GetDriveType(drive1 + "\\") == System.IO.DriveType.Unknown || GetDriveType(drive1 + "\\") == System.IO.DriveType.NoRootDirectory)
            {
                throw new ArgumentException(drive1 + " - Is an invalid Drive.");
            }

            // A version of 0 is replaced with 2 before the call. Callers who build the structure
            // without CreateSessionParams still send a version the SDK accepts.
            if (tcpParams.version == 0)
            {
                // if this value is 0, set it to the latest version
                tcpParams.version = 2; // 2 is the current version see TCPSessionParamsEx defintion
            }

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_IDEROpenTCPSessionEx(
                 clientId,
                 ref tcpParams,
                   ref touts,
                   drive0,
                   drive1
                );
            }
            else
            {
                return Sdk32Bit.IMR_IDEROpenTCPSessionEx(
                 clientId,
                 ref tcpParams,
                   ref touts,
                   drive0,
                   drive1
                );
            }
        }

        /// <summary>
        ///   This function specifies which root certificate to use later during mutual authentication (tls or tls-psk mode).
        /// </summary>
        /// <param name="rootCert"> path to root certificate </param>
        /// <param name="privateCert"> the tls certificate private key (pfx format) </param>
        /// <param name="certPass"> private key password if required </param>
        /// <remarks>
        ///  If private key and password are not set the Sdk will use the private key from the previous call to Init function.
        ///  In TLS mode the private key has to match the common name set by SetClientCertificate API call.
        ///  
        ///  Success Codes: IMR_SUCCESS / IMR_SESSION_ALREADY_USED
        ///  
        ///  Error Code: IMR_FAILURE.
        /// </remarks>
        public IMRResult SetCertificateInfo(
              string rootCert,
              string privateCert,
              string certPass)
        {
            
            // rootCert is required, and a missing or zero-length file throws before the SDK is
            // called.
            if(!System.IO.File.Exists(rootCert))
            {
                throw new System.ArgumentException("File not found.");
            }

            if(new System.IO.FileInfo(rootCert).Length == 0)
            {
                throw new System.ArgumentException("The selected file is empty.");
            }


            // privateCert is optional. A null or empty value skips the file checks and is passed
            // on as is, together with certPass.
            if (!string.IsNullOrEmpty(privateCert))
            {
                if (!System.IO.File.Exists(privateCert))
                {
                    throw new System.ArgumentException("File not found.");
                }

                if (new System.IO.FileInfo(privateCert).Length == 0)
                {
                    throw new System.ArgumentException("The selected file is empty.");
                }
            }

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_SetCertificateInfo(
                        rootCert,
                        privateCert,
                        certPass);
            }
            else
            {
                return Sdk32Bit.IMR_SetCertificateInfo(
                         rootCert,
                        privateCert,
                        certPass);
            }

        }

        /// <summary>
        ///   This function specifies expected common name for the "BIOS" X.509 certificate.
        /// </summary>
        /// <param name="commonName"> the "BIOS" expected TLS common name </param>
        /// <remarks>
        ///  This function is required only for TLS mode. it is used later during mutual authentication.
        ///  
        ///  Success Codes: IMR_SUCCESS / IMR_ALREADY_USED.
        /// </remarks>
        public IMRResult SetClientCertificate(
              string commonName)
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_SetClientCertificate(commonName);
            }
            else
            {
                return Sdk32Bit.IMR_SetClientCertificate(commonName);
            }
        }

        /// <summary>
        ///   This function sets a flag that instructs the sdk on whether to reject or accept self signed certificates from 
        ///   a target.
        ///   By default the SDK rejects self signed certificates.
        /// </summary>
        /// <param name="acceptSelfSignedCert"> true will accept self signed certificates false will reject them.
        /// </param>
        public IMRResult SetAcceptSelfSignedCertificate(bool acceptSelfSignedCert)
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_SetAcceptSelfSignedCertificate(acceptSelfSignedCert);
            }
            else
            {
                return Sdk32Bit.IMR_SetAcceptSelfSignedCertificate(acceptSelfSignedCert);
            }
        }

        /// <summary>
        ///   This function returns the "BIOS" IDE-R state and error status.
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the client </param>
        /// <param name="state"> the IDE-R state information </param>
        /// <remarks>
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult IDERGetDeviceState(
               uint clientId,
              out IDERDeviceState state)
        {
            // The out value is initialised because the native call receives it by reference.
            state = new IDERDeviceState();

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_IDERGetDeviceState(
                 clientId,
                   ref state);
            }
            else
            {
                return Sdk32Bit.IMR_IDERGetDeviceState(
                 clientId,
                   ref state);
            }
        }

        /// <summary>
        ///   This function manages IDE-R drives as specified by the input command.
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the client </param>
        /// <param name="cmd"> device command. retrieves device state only </param>
        /// <param name="deviceResult"> operation result and device state </param>
        /// <remarks>
        ///  Success Codes: IMR_SUCCESS / IMR_NOT_CONFIGURE / IMR_DEVICE_BUSY / IMR_WP_ERROR / IMR_FW_NOT_ACTIVE
        ///  
        ///  Error Codes: IMR_FAILURE.
        /// </remarks>
        public IMRResult IDERSetDeviceState(
              uint clientId,
              IDERDeviceCmd cmd,
              out IDERDeviceResult deviceResult)
        {
            // The result structure is initialised because the native call receives it by
            // reference. cmd is a copy, so any change the call makes to it does not reach the
            // caller.
            deviceResult = new IDERDeviceResult();

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_IDERSetDeviceState(
                 clientId,
                   ref cmd,
                   ref deviceResult);
            }
            else
            {
                return Sdk32Bit.IMR_IDERSetDeviceState(
                 clientId,
                   ref cmd,
                   ref deviceResult);
            }
        }

        /// <summary>
        ///   This function enables the retrieval of IDE-R session statistics.
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the client </param>
        /// <param name="stats">a referenced output variable, IDER redirection statistics </param>
        /// <remarks>
        ///  Session statistics are being updated by the SDK in response to IDE-R session events and status.
        ///  Statistics will remain available after a session had ended, until the next session is initiated.
        ///  
        ///  Success Code: IMR_SUCCESS.
        /// </remarks>
        public IMRResult IDERGetSessionStatistics(
              uint clientId,
              out IDERStatistics stats)
        {
            // The statistics structure is initialised because the native call fills it by
            // reference.
            stats = new IDERStatistics();

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_IDERGetSessionStatistics(
                 clientId,
                   ref stats);
            }
            else
            {
                return Sdk32Bit.IMR_IDERGetSessionStatistics(
                 clientId,
                   ref stats);
            }
        }

        /// <summary>
        ///   This function enables a quick check of the devices of the capabilities (Redirection and Common features) of the "BIOS".
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the client </param>
        /// <param name="supported">  features supported by a device. see FeaturesSupported</param>
        /// <remarks>
        ///   Support can be detemnied for the following: IDERRedirection, IDERecovery, SOLRedirection, PowerManagement and DeviceManagement
        /// 
        ///   Succes Code IMR_SUCCESS.
        /// </remarks>
        public IMRResult IDERClientFeatureSupported(
              uint clientId,
              out FeaturesSupported supported)
        {
            // The features structure is initialised because the native call fills it by reference.
            supported = new FeaturesSupported();

            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_IDERClientFeatureSupported(
                 clientId,
                   ref supported);
            }
            else
            {
                return Sdk32Bit.IMR_IDERClientFeatureSupported(
                 clientId,
                   ref supported);
            }
        }

        /// <summary>
        ///   This function closes the IDE-R session for a specific "BIOS".
        /// </summary>
        /// <param name="clientId"> a unique indentifier of the of the instance obtained during the creation of the client </param>
        /// <remarks>
        ///  Success Codes: IMR_SUCCESS / IMR_INVALID_STATE
        ///  
        ///    This Success code is returned if the user calls this function twice.
        ///    The tasks of the function are already complete. it is called by a sdk destructor thus there is no need to call this function.
        /// </remarks>
        public IMRResult IDERCloseSession(uint clientId)
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_IDERCloseSession(clientId);
            }
            else
            {
                return Sdk32Bit.IMR_IDERCloseSession(clientId);
            }
        }


        /// <summary>
        ///   This function creates a default SOLTout structure.
        /// </summary>
        public SOLTout GetDefaultSOLTout()
        {
            // The receive timeout is 10000 and the heartbeat interval is 5000. The two buffer
            // timeouts are 100, and tx_over_timeout is 0.
            return new SOLTout() { rx_timeout = 10000, fifo_rx_flush_timeout = 100, hb_interval = 5000,
                                   tx_buf_timeout = 100, tx_over_timeout = 0
                                 };
        }

        /// <summary>
        /// This returns a new SOLParams with no members set here.
        /// </summary>
        public SOLParams GetDefaultSOLParams()
        {
            return new SOLParams();
        }

        /// <summary>
        ///  This function establishes an in-band or out-of-band (i.e. when OS is off and agent is not yet running) SOL session according to the provided parameters.
        ///  This function provides an optimized serial communication when underlying communication driver is busy due to a frequent incoming network packets.
        ///  This is achieved through avoidence of serial messages loss by implication of multiple threads for message processing.
        ///  It is thus recommended to use this function instead of IMR_SOLOpenTCPSessionOOB (for both plain OOB messages or SOL indcluded as part of Firmware update procedure) and IDER_OpenTCPSession for serial communication application development
        ///  
        ///  
        /// </summary>
        /// <param name="clientId"> client unique IP and GUID based identifier </param>
        /// <param name="tcpParams"> TCPSessionParamsEx structure that includes the parameters which will determine whether and how will the TCP session be secured. Use CreateSessionParams function from this module to create a parameters structure with the default parameters for current SDK version
        ///                           NOTE: 1. tcp_params.user_name and tcp_params.user_pswd can be initiated to empty strings if secure mode is not required.
        ///                                 2. function will update the tcp_params.version value to match the version included in current SDK 
        /// </param>
        /// <param name="touts"> required receive, flush and heartbeat timeouts (default values could be included from SOLDefaultTout function) </param>
        /// <param name="loopback"> required local echo mode. If mode is set to LocalEcho all incoming characters are relieved by SDK and input text is returned back as incoming characters. in this case all send and receive operations are permitted. otherwise send data is ignored. Mode is changed to SOLLoopbackMode.TCM_USE_TARGET_ECHO if "BIOS" requires to turn on "BIOS" Cookie Monster. It is recommended to use LocalEcho mode if user provides keyboard inputs along with an option to view output text. USeTargetEcho should be recommended if data transfer in only one way communication (either input or output)
        ///  Allows;multiple in-band or out of band sessions to be established between the application and the AMT "BIOS" for optimized serial communication
        /// </param>
        /// <remarks>
        ///  
        ///  Success Codes: IMR_SUCCESS, IMR_STORAGE_ADD_FAILED, IMR_FEATURE_NOT_SUPPORTED
        ///  
        /// </remarks>
        public IMRResult SOLOpenTCPSession(uint clientId, TCPSessionParamsEx tcpParams, SOLTout touts, SOLParams loopback)
        {
            IMRResult iResult;
            // The loopback mode goes to the native call by reference, so it is copied into a local
            // first.
            SOLLoopbackMode loopbackSentIn = loopback.Mode;

            if (IntPtr.Size == 8) //64 bit
            {
                iResult = Sdk64Bit.IMR_SOLOpenTCPSessionEx(clientId, tcpParams, touts, ref loopbackSentIn);
            }
            else
            {
                iResult = Sdk32Bit.IMR_SOLOpenTCPSessionEx(clientId, ref tcpParams, ref touts, ref loopbackSentIn);
            }

            // The native call may change the loopback mode, so whatever it wrote is copied back
            // onto loopback. The caller can then see the mode the session actually uses.
            loopback.Mode = loopbackSentIn;
            return iResult;
        }

        /// <summary>
        /// The SOL close goes straight to the native call with no checks on the wrapper side.
        /// </summary>
        public IMRResult SOLCloseSession(uint clientId)
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_SOLCloseSession(clientId);
            }
            else
            {
                return Sdk32Bit.IMR_SOLCloseSession(clientId);
            }
        }

        public IMRResult SOLRecieveText(uint clientId, ReceiveBuffer buffer)
        {
            IMRResult iResult;
            // iSize goes in as the size the buffer reports. It comes back as whatever the native
            // receive call writes into it.
            int iSize = buffer.Size;
            if (IntPtr.Size == 8) // running as 64 bit
            {
                iResult = Sdk64Bit.IMR_SOLReceiveText(clientId, buffer.Data, ref iSize);
            }
            else
            {
                iResult = Sdk32Bit.IMR_SOLReceiveText(clientId, buffer.Data, ref iSize);
            }

            // Size is overwritten with the length the native call returned, so buffer.Size no
            // longer holds the value it had before the call.
            buffer.Size = iSize;
            return iResult;
        }

        /// <summary>
        /// The byte array and length go to the native call unchanged. Neither is checked here.
        /// </summary>
        public IMRResult SOLSendText(uint clientId, Byte[] data, int len)
        {
            if (IntPtr.Size == 8) // running as 64 bit
            {
                return Sdk64Bit.IMR_SOLSendText(clientId, data, len);
            }
            else
            {
                return Sdk32Bit.IMR_SOLSendText(clientId, data, len);
            }
        }

        public string GetErrorString(IMRResult result)
        {
            // This gives the native call a 1024-character buffer to write the error text into. The
            // returned string holds whatever the call wrote, up to the first terminator.
            StringBuilder strBuild = new StringBuilder(1024);

            if (IntPtr.Size == 8) // running as 64 bit
            {
                // The status of the lookup itself is not returned, so only the text reaches the
                // caller.
                Sdk64Bit.IMR_GetErrorString(result, strBuild);
            }
            else
            {
                Sdk32Bit.IMR_GetErrorString(result, strBuild);
            }

            return strBuild.ToString();
        }

        /// <summary>
        /// The link is given both this wrapper and the client id, so its calls go through the same
        /// 32-bit or 64-bit selection.
        /// </summary>
        public TerminalLink CreateTerminalLink(uint clientId)
        {
            return new TerminalLink(clientId, this);
        }
    }
}
