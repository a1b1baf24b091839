using System;

namespace Intel.Management.Redirection.Example
{
    /// <summary>
    /// Opens a SOL session in LocalEcho mode to the host given on the command line, sends the
    /// text given after it through a TerminalLink and prints what comes back.
    /// </summary>
    public static class Program
    {
        private static readonly MediaRedirection sdk = new MediaRedirection();

        private static bool Failed(IMRResult result)
        {
            if (result == IMRResult.IMR_SUCCESS)
                return false;
            Console.WriteLine(result + ": " + sdk.GetErrorString(result));
            return true;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Example HOST TEXT");
                return 2;
            }

            uint clientId;
            string text;
            SOLParams loopback = sdk.GetDefaultSOLParams();
            loopback.Mode = SOLLoopbackMode.LocalEcho;

            if (Failed(sdk.Init(out _))
                || Failed(sdk.AddClient(ClientType.Tcp, args[0], out clientId))
                || Failed(sdk.SOLOpenTCPSession(clientId, sdk.CreateSessionParams(), sdk.GetDefaultSOLTout(), loopback)))
                return 1;

            TerminalLink link = sdk.CreateTerminalLink(clientId);
            if (Failed(link.Send(args[1])) || Failed(link.Receive(out text)))
                return 1;
            Console.WriteLine(text);

            if (Failed(sdk.SOLCloseSession(clientId)) || Failed(sdk.RemoveClient(clientId)) || Failed(sdk.Close()))
                return 1;
            return 0;
        }
    }
}
