namespace Intel.Management.Redirection
{

    /// <summary>
    /// This object holds the size of the data and the actual data bytes.
    /// This class is used when sending or receiving Serial-over-LAN data bytes.
    /// </summary>
    public class ReceiveBuffer
    {
        private int _size;
        private byte[] _data;

        /// <summary>
        /// Construst a data buffer with a specific size. The data byte array is established in the Data Property get routine
        /// when it is referenced. In the interim the data buffer can be filled with data.
        /// </summary>
        /// <param name="size">Specifies the number of bytes to be stored in the _data byte array.</param>
        public ReceiveBuffer(int size) { this._size = size; }

        /// <summary>
        /// Construst a data buffer around an existing byte array. The byte array that is passed in is used as the _data byte array.
        /// </summary>
        /// <param name="data">Specifies the bytes to be stored in the buffer; its length becomes the size.</param>
        public ReceiveBuffer(byte[] data)
        {
            // The array is kept rather than copied, so later changes by the caller show through
            // Data. A null array throws here.
            this._size = data.Length;
            this._data = data;
        }

        /// <summary> The size contains the number of bytes in the data buffer</summary>
        public int Size
        {
            get { return _size; }
            // Changing Size after the array exists does not resize it. The new size only takes
            // effect if Data has not been read yet.
            set { _size = value; }
        }

        /// <summary>
        /// This byte array hold the actual data. That is, the Data Property get routine checks if a byte array is present. If not,
        /// one is established according to the specified size. Otherwise the _data byte array is returned.
        /// </summary>
        public byte[] Data
        {
            get
            {
                // The array is allocated on first read at the current Size. For example, Size 16
                // gives 16 zero bytes, and a negative Size throws at allocation.
                if (_data == null)
                {
                    _data = new byte[_size];
                }
                return _data;
            }
            set
            {
                _data = value;
                // Reading through the getter means assigning null leaves a new zeroed array of the
                // previous size, so Data never returns null.
                _size = Data.Length;
            }
        }
    }
}
