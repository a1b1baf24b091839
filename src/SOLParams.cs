namespace Intel.Management.Redirection
{
    /// <summary>Serial-over-Lan parameters holding a value that indicates whether SOL should function in loopback mode</summary>
    public class SOLParams
    {
        private SOLLoopbackMode _mode;
        public SOLParams()
        {
            // A new instance starts with loopback off until Mode is set.
            this._mode = SOLLoopbackMode.None;
        }
        /// <summary>SOL mode of operation</summary>
        public SOLLoopbackMode Mode
        {

            get { return this._mode; }
            set { this._mode = value; }
        }
    }
}
