/*
 * Holds a received signal strength byte and a link quality byte, either given directly or read in
 * that order from a stream.
 */
using CalvaVo.FieldSoftware.Communications;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class RSSIandLinkData
    {
        byte rssi;
        byte linkQual;


        public RSSIandLinkData(byte rssi, byte linkQual)
        {
            this.rssi = rssi;
            this.linkQual = linkQual;
        }

        public RSSIandLinkData(Stream responseStream)
        {

        // The reply supplies signal strength first and link quality second, one byte each.
        rssi = (byte)responseStream.ReadByte();
        linkQual = (byte)responseStream.ReadByte();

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
