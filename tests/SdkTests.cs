/*
 * Exercises the wrapper calls that reach the native SDK, each test starting on a freshly
 * initialized SDK. Tests follow the SDK's call order, Init then AddClient then opening a session,
 * and several check the codes returned when that order is broken, such as IMR_INVALID_STATE before
 * an open or after a close.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Intel.Management.Redirection.Tests
{
    /// <summary>
    /// The calls that go to the native SDK, here its stand-in in stubs/. The SDK is one per
    /// process, so these tests stay in one class, which xunit runs one test at a time.
    /// </summary>
    public class SdkTests : IDisposable
    {
        private readonly MediaRedirection sdk = new MediaRedirection();
        /// <summary>
        /// A uniquely named temporary directory per test instance, used as a drive path and as the
        /// place FileWith writes.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public SdkTests()
        {
            // A test that calls Close midway must call Init again itself, since Init while open
            // returns IMR_ALREADY_INITIALIZED.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.Init(out _));
        }

        public void Dispose()
        {
            sdk.Close();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes text into the test directory, replacing earlier content, and returns the full
        /// path; empty text gives the file Init and SetCertificateInfo reject.
        /// </summary>
        private string FileWith(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private uint AddClient(ClientType type, string ip)
        {
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.AddClient(type, ip, out uint clientId));
            return clientId;
        }

        /// <summary>
        /// Builds SOLParams with only Mode set, with default credentials and default SOL timeouts.
        /// </summary>
        private IMRResult OpenSol(uint clientId, SOLLoopbackMode mode)
        {
            return sdk.SOLOpenTCPSession(clientId, sdk.CreateSessionParams(), sdk.GetDefaultSOLTout(), new SOLParams() { Mode = mode });
        }

        [Fact]
        public void InitChecksTheIniFileAndCloseEndsTheSdk()
        {
            // Empty and missing ini files both throw ArgumentException; once the file holds an
            // [imr] section, Init returns IMR_ALREADY_INITIALIZED because the constructor already
            // ran it.
            string ini = FileWith("imr.ini", "");
            Assert.Throws<ArgumentException>(() => sdk.Init(out _, ini));
            Assert.Throws<ArgumentException>(() => sdk.Init(out _, ini + ".missing"));
            File.WriteAllText(ini, "[imr]\n");
            Assert.Equal(IMRResult.IMR_ALREADY_INITIALIZED, sdk.Init(out _, ini));

            uint clientId = AddClient(ClientType.Tcp, "localhost");
            // While the SDK is closed, GetClientInfo answers IMR_INVALID_STATE for any id, not a
            // lookup failure.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.Close());
            Assert.Equal(IMRResult.IMR_INVALID_STATE, sdk.GetClientInfo(clientId, out _));

            // Init reports a nonzero version, and the client added before Close did not survive,
            // so its old id now gives IMR_FAILURE.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.Init(out IMRVersion version, ini));
            Assert.NotEqual(0, version.major + version.minor);
            Assert.Equal(IMRResult.IMR_FAILURE, sdk.GetClientInfo(clientId, out _));
        }

        [Fact]
        public void ClientsAreAddedReadBackAndRemoved()
        {
            Guid guid = Guid.NewGuid();
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.AddClient(ClientType.Tls, "client.example", guid, out uint first));
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.AddClient(sdk.GetClientInfo(new Uri("http://host.example")), out uint second));
            uint third = AddClient(ClientType.Tcp, "localhost");
            Assert.NotEqual(first, second);

            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.GetClientInfo(first, out ClientInfo info));
            Assert.Equal(ClientType.Tls, info.type);
            Assert.Equal("client.example", info.ip);
            Assert.Equal(guid, info.guid);
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.GetClientInfo(second, out info));
            Assert.Equal("host.example", info.ip);
            Assert.Equal(ClientType.Tcp, info.type);

            // Removing an id makes later lookups and a second removal return IMR_FAILURE without
            // affecting other clients; RemoveAllClients then clears the rest.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.RemoveClient(first));
            Assert.Equal(IMRResult.IMR_FAILURE, sdk.GetClientInfo(first, out _));
            Assert.Equal(IMRResult.IMR_FAILURE, sdk.RemoveClient(first));
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.GetClientInfo(third, out _));
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.RemoveAllClients());
            Assert.Equal(IMRResult.IMR_FAILURE, sdk.GetClientInfo(third, out _));

            // An empty address and one containing a space throw ArgumentException rather than
            // returning a code.
            Assert.Throws<ArgumentException>(() => sdk.AddClient(ClientType.Tcp, "", out _));
            Assert.Throws<ArgumentException>(() => sdk.AddClient(ClientType.Tcp, "bad host", out _));
        }

        [Fact]
        public void TlsSessionsNeedATrustedCertificateWithTheExpectedName()
        {
            string empty = FileWith("empty.pem", "");
            string root = FileWith("root.pem", "root");
            // A missing or empty root file throws, as does a missing or empty client file given
            // with a password; a null client file is accepted.
            Assert.Throws<ArgumentException>(() => sdk.SetCertificateInfo(root + ".missing", null, null));
            Assert.Throws<ArgumentException>(() => sdk.SetCertificateInfo(empty, null, null));
            Assert.Throws<ArgumentException>(() => sdk.SetCertificateInfo(root, root + ".missing", "secret"));
            Assert.Throws<ArgumentException>(() => sdk.SetCertificateInfo(root, empty, "secret"));

            uint tls = AddClient(ClientType.Tls, "host.example");
            // With no certificate settings, TLS to host.example fails while TCP to the same host
            // opens; accepting self-signed certificates then lets the same TLS client open.
            Assert.Equal(IMRResult.IMR_FAILURE, OpenSol(tls, SOLLoopbackMode.None));
            Assert.Equal(IMRResult.IMR_SUCCESS, OpenSol(AddClient(ClientType.Tcp, "host.example"), SOLLoopbackMode.None));
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SetAcceptSelfSignedCertificate(true));
            Assert.Equal(IMRResult.IMR_SUCCESS, OpenSol(tls, SOLLoopbackMode.None));

            // Restarting drops all clients, so the TLS client is added again before the
            // root-certificate checks.
            sdk.Close();
            sdk.Init(out _);
            tls = AddClient(ClientType.Tls, "host.example");
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SetCertificateInfo(root, null, null));
            // With a root certificate set, the TLS open succeeds only when SetClientCertificate
            // names the client's own host; other.example fails.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SetClientCertificate("other.example"));
            Assert.Equal(IMRResult.IMR_FAILURE, OpenSol(tls, SOLLoopbackMode.None));
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SetClientCertificate("host.example"));
            Assert.Equal(IMRResult.IMR_SUCCESS, OpenSol(tls, SOLLoopbackMode.None));
        }

        [Fact]
        public void IderSessionSetsDeviceStateAndKeepsStatisticsAfterClose()
        {
            uint clientId = AddClient(ClientType.Tcp, "localhost");
            // Both paths are checked: one that does not exist throws, as does a regular file in
            // the fourth argument, while the directory is accepted in both.
            Assert.Throws<ArgumentException>(() => sdk.IDEROpenTCPSession(clientId, sdk.CreateSessionParams(), sdk.GetDefaultIDERTout(), dir, Path.Combine(dir, "none")));
            Assert.Throws<ArgumentException>(() => sdk.IDEROpenTCPSession(clientId, sdk.CreateSessionParams(), sdk.GetDefaultIDERTout(), FileWith("floppy.img", "x"), dir));
            Assert.Equal(IMRResult.IMR_INVALID_STATE, sdk.IDERGetDeviceState(clientId, out _));

            // A zero-initialized TCPSessionParamsEx is accepted as well as one from
            // CreateSessionParams; a second open on the same client returns
            // IMR_SESSION_ALREADY_USED.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.IDEROpenTCPSession(clientId, new TCPSessionParamsEx(), sdk.GetDefaultIDERTout(), dir, dir));
            Assert.Equal(IMRResult.IMR_SESSION_ALREADY_USED, sdk.IDEROpenTCPSession(clientId, sdk.CreateSessionParams(), sdk.GetDefaultIDERTout(), dir, dir));
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.IDERSetDeviceState(clientId, new IDERDeviceCmd() { floppy = 0, cdrom = 1 }, out IDERDeviceResult result));
            Assert.Equal(1, result.cdrom);
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.IDERGetDeviceState(clientId, out IDERDeviceState state));
            Assert.Equal(0, state.floppy);
            Assert.Equal(1, state.cdrom);

            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.IDERClientFeatureSupported(clientId, out FeaturesSupported supported));
            // Compares the five flags in declared order: IDE-R redirection and SOL redirection are
            // 1, recovery, power and device management 0.
            Assert.Equal(new byte[] { 1, 0, 1, 0, 0 }, new[] { supported.ider_redirection, supported.ider_recovery, supported.sol_redirection, supported.power_management, supported.device_management });

            // A second close returns IMR_INVALID_STATE, yet statistics stay readable after close,
            // counting the one device command above, until a new open resets commands_sent to 0.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.IDERCloseSession(clientId));
            Assert.Equal(IMRResult.IMR_INVALID_STATE, sdk.IDERCloseSession(clientId));
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.IDERGetSessionStatistics(clientId, out IDERStatistics stats));
            Assert.Equal(1u, stats.commands_sent);
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.IDEROpenTCPSession(clientId, sdk.CreateSessionParams(), sdk.GetDefaultIDERTout(), dir, dir));
            sdk.IDERGetSessionStatistics(clientId, out stats);
            Assert.Equal(0u, stats.commands_sent);
        }

        [Fact]
        public void SolSessionEchoesTextOnlyInLocalEchoMode()
        {
            uint echo = AddClient(ClientType.Tcp, "localhost");
            uint plain = AddClient(ClientType.Tcp, "localhost");
            // Sending before any session is open on the client returns IMR_INVALID_STATE.
            Assert.Equal(IMRResult.IMR_INVALID_STATE, sdk.SOLSendText(echo, new byte[1], 1));
            SOLParams loopback = sdk.GetDefaultSOLParams();
            loopback.Mode = SOLLoopbackMode.LocalEcho;
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SOLOpenTCPSession(echo, sdk.CreateSessionParams(), sdk.GetDefaultSOLTout(), loopback));
            Assert.Equal(SOLLoopbackMode.LocalEcho, loopback.Mode);
            // A second open on the echo client returns IMR_SESSION_ALREADY_USED, while the plain
            // client opens with loopback None.
            Assert.Equal(IMRResult.IMR_SESSION_ALREADY_USED, OpenSol(echo, SOLLoopbackMode.LocalEcho));
            Assert.Equal(IMRResult.IMR_SUCCESS, OpenSol(plain, SOLLoopbackMode.None));

            foreach (uint clientId in new[] { echo, plain })
            {
                Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SOLSendText(clientId, Encoding.ASCII.GetBytes("dir"), 3));
                // Only the given count is sent: length 2 of "\r\nxx" sends CR LF, so the echo
                // client holds "dir" plus CR LF, five bytes.
                Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SOLSendText(clientId, Encoding.ASCII.GetBytes("\r\nxx"), 2));
            }
            ReceiveBuffer buffer = new ReceiveBuffer(64);
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SOLRecieveText(echo, buffer));
            Assert.Equal(5, buffer.Size);
            Assert.Equal("dir\r\n", Encoding.ASCII.GetString(buffer.Data, 0, buffer.Size));
            buffer = new ReceiveBuffer(64);
            // With loopback None nothing comes back, and the receive still succeeds with Size 0.
            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SOLRecieveText(plain, buffer));
            Assert.Equal(0, buffer.Size);

            Assert.Equal(IMRResult.IMR_SUCCESS, sdk.SOLCloseSession(echo));
            // Once closed, a second close and a receive both return IMR_INVALID_STATE.
            Assert.Equal(IMRResult.IMR_INVALID_STATE, sdk.SOLCloseSession(echo));
            Assert.Equal(IMRResult.IMR_INVALID_STATE, sdk.SOLRecieveText(echo, new ReceiveBuffer(64)));
        }

        [Fact]
        public void GetErrorStringGivesTheTextOfEachCode()
        {
            string invalidState = sdk.GetErrorString(IMRResult.IMR_INVALID_STATE);
            Assert.Equal("Invalid state", invalidState);
            Assert.NotEqual(invalidState, sdk.GetErrorString(IMRResult.IMR_FAILURE));
        }

        [Fact]
        public void TerminalLinkSendsAndReceivesOverTheSolSession()
        {
            uint clientId = AddClient(ClientType.Tcp, "localhost");
            Assert.Equal(IMRResult.IMR_SUCCESS, OpenSol(clientId, SOLLoopbackMode.LocalEcho));
            TerminalLink link = sdk.CreateTerminalLink(clientId);
            // Two sends without a receive between them come back from one Receive joined: "boot "
            // plus "menu" gives "boot menu".
            Assert.Equal(IMRResult.IMR_SUCCESS, link.Send("boot "));
            Assert.Equal(IMRResult.IMR_SUCCESS, link.Send("menu"));
            Assert.Equal(IMRResult.IMR_SUCCESS, link.Receive(out string text));
            Assert.Equal("boot menu", text);
        }
    }
}
