// Stand-in for Oracle's managed client (ODP.NET, Oracle.ManagedDataAccess), used only so the
// web service's Oracle code compiles here. No Oracle database can be reached through it.
using System;

namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>
    /// An Oracle BLOB. Here its bytes are held in memory (no server can supply them);
    /// built from a null array it is null.
    /// </summary>
    public sealed class OracleBlob
    {
        private readonly byte[] data;
        private long position;

        public OracleBlob(byte[] data)
        {
            this.data = data;
        }

        public bool IsNull
        {
            get { return data == null; }
        }

        /// <summary>
        /// The number of bytes in the BLOB.
        /// </summary>
        public long Length
        {
            get { return data == null ? 0 : data.Length; }
        }

        /// <summary>
        /// Copies up to <paramref name="count"/> bytes, from where the last read stopped, into
        /// <paramref name="buffer"/> at <paramref name="offset"/>, and returns how many were copied.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count", "offset and count must lie inside the buffer.");
            }
            if (data == null)
            {
                throw NullValue.Fail("OracleBlob");
            }

            int copied = (int)Math.Min(count, data.Length - position);
            Array.Copy(data, position, buffer, offset, copied);
            position += copied;
            return copied;
        }
    }
}
