/*
 * Holds a preamble type and a transmit mode and reads or writes them as two bytes, preamble first.
 * Both setters route through BaseEntity.Set along with the property name.
 */
using CalvaVo.FieldSoftware.OrionMe;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class TransmitModeData : BaseEntity
    {
        private PreambleType preambleType;
        private TransmitMode transmitMode;

        public TransmitModeData()
        { 
        }

        public TransmitModeData(Stream stream)
        {
            // Each byte is cast to its enum without a range check.
            this.PreambleType = (PreambleType)stream.ReadByte();
            this.TransmitMode = (TransmitMode)stream.ReadByte();
        }

        public void WriteTo(Stream stream)
        {
            // The byte order matches the stream constructor, so writing an object and reading it
            // back yields the same values.
            stream.WriteByte((byte)PreambleType);
            stream.WriteByte((byte)TransmitMode);
        }

        public PreambleType PreambleType 
        { 
            get { return preambleType; }
            set { this.Set (ref preambleType, value, "PreambleType"); }
        }
        public TransmitMode TransmitMode 
        { 
            get { return transmitMode; } 
            set { this.Set (ref transmitMode, value, "TransmitMode"); }
        }
    }
}
