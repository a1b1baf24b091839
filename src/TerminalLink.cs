using System.Text;

namespace Intel.Management.Redirection
{
    /// <summary>
    /// A text terminal over a client's SOL session. The session is opened and closed with the
    /// wrapper's own calls; the link only sends and receives text through it.
    /// </summary>
    public class TerminalLink
    {
        private uint _clientId;
        private MediaRedirection _redirection;

        public TerminalLink(uint clientId, MediaRedirection redirection)
        {
            this._clientId = clientId;
            this._redirection = redirection;
        }

        /// <summary>Sends the ASCII bytes of text to the client.</summary>
        public IMRResult Send(string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            return _redirection.SOLSendText(_clientId, data, data.Length);
        }

        /// <summary>Receives the text that waits from the client; text is empty where nothing waits.</summary>
        public IMRResult Receive(out string text)
        {
            ReceiveBuffer buffer = new ReceiveBuffer(1024);
            IMRResult result = _redirection.SOLRecieveText(_clientId, buffer);
            text = Encoding.ASCII.GetString(buffer.Data, 0, buffer.Size);
            return result;
        }
    }
}
