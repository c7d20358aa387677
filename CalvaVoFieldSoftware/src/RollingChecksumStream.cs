using System.IO;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// A memory stream that keeps the low byte of the sum of every byte written to it.
    /// </summary>
    public class RollingChecksumStream : MemoryStream
    {
        public byte CheckSum { get; private set; }

        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int index = offset; index < offset + count; index++)
            {
                CheckSum += buffer[index];
            }

            base.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            CheckSum += value;
            base.WriteByte(value);
        }

        /// <summary>
        /// Writes the checksum of everything written so far as one byte.
        /// </summary>
        public void WriteCheckSum()
        {
            WriteByte(CheckSum);
        }
    }
}
