/*
 * Checks two MediaRedirection helpers that need no Init: GetClientInfo(Uri), which turns a URI
 * into a ClientInfo, and CreateSessionParams, which builds a TCPSessionParamsEx and rejects
 * credentials outside its length limits.
 */
using System;
using Xunit;

namespace Intel.Management.Redirection.Tests
{
    /// <summary>The calls that build their answer in managed code and make no native call.</summary>
    public class ParameterTests
    {
        private readonly MediaRedirection sdk = new MediaRedirection();

        [Fact]
        public void GetClientInfoTakesTheClientTypeFromTheScheme()
        {
            // The host goes to ip without the port, and guid stays Guid.Empty because a URI
            // carries none.
            ClientInfo info = sdk.GetClientInfo(new Uri("https://host.example:16995/"));
            Assert.Equal(ClientType.Tls, info.type);
            Assert.Equal("host.example", info.ip);
            Assert.Equal(Guid.Empty, info.guid);
            // The scheme match ignores case, and a scheme other than http or https gives Uknown
            // rather than throwing.
            Assert.Equal(ClientType.Tcp, sdk.GetClientInfo(new Uri("HTTP://host.example")).type);
            Assert.Equal(ClientType.Uknown, sdk.GetClientInfo(new Uri("ftp://host.example")).type);
            // A null URI throws ArgumentException, not NullReferenceException.
            Assert.Throws<ArgumentException>(() => sdk.GetClientInfo(null));
        }

        [Fact]
        public void CreateSessionParamsAppliesTheUserNameAndPasswordRules()
        {
            TCPSessionParamsEx tcpParams = sdk.CreateSessionParams("admin", "P@ssw0rd");
            Assert.Equal(2u, tcpParams.version);
            Assert.Equal("admin", tcpParams.user_name);
            Assert.Equal("P@ssw0rd", tcpParams.user_pswd);

            // Null credentials become empty strings rather than staying null.
            tcpParams = sdk.CreateSessionParams(null, null);
            Assert.Equal("", tcpParams.user_name);
            Assert.Equal("", tcpParams.user_pswd);

            // An empty password passes, a five-character one fails and eight characters pass; 33
            // characters fail for both the user name and the password.
            Assert.Throws<ArgumentException>(() => sdk.CreateSessionParams(new string('u', 33), ""));
            Assert.Throws<ArgumentException>(() => sdk.CreateSessionParams("admin", "short"));
            Assert.Throws<ArgumentException>(() => sdk.CreateSessionParams("admin", new string('p', 33)));
        }
    }
}
