/*
 * Holds a three-byte version record of major, minor and a type byte. The values are read in that
 * order from a stream or set through properties, and ToString formats them as text.
 */
using System.IO;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class BootLoaderFirmwareVersionModel
    {
        private byte major;
        private byte minor;
        private byte firmwareType;

        public BootLoaderFirmwareVersionModel()
        {
        }

        public BootLoaderFirmwareVersionModel(Stream stream)
        {
            // Each ReadByte takes one byte; at end of stream it returns -1, which the cast turns
            // into 255.
            this.major = (byte)stream.ReadByte();
            this.minor = (byte)stream.ReadByte();
            this.firmwareType = (byte)stream.ReadByte();
        }

        public byte Major
        {
            get { return major; }
            set { major = value; }
        }

        public byte Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        public byte FirmwareType
        {
            get { return firmwareType; }
            set { firmwareType = value; }
        }

        public override string ToString()
        {
            // For example major 2, minor 5, type 1 gives "2.5-1".
            return string.Format("{0}.{1}-{2}", major, minor, firmwareType);
        }
    }
}
