/*
 * Holds the two values of a receive-test result, RSSI and link quality, either given directly or
 * read as the first two stream bytes in that order.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ReceiveTestAsyncMessage
    {
        private byte rssi;
        private byte linkQual;

        public ReceiveTestAsyncMessage(byte rssi, byte linkQual)
        {
            this.rssi = rssi;
            this.linkQual = linkQual;
        }

        public ReceiveTestAsyncMessage(Stream stream)
        {
            rssi = (byte)stream.ReadByte();
            // A missing byte reads as -1, which the cast turns into 255.
            linkQual = (byte)stream.ReadByte();
        }

        public byte RSSI
        {
            get { return rssi; }
            set { rssi = value; }
        }
        public byte LinkQual
        {
            get { return linkQual; }
            set { linkQual = value; }
        }
    }
}
