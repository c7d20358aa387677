/*
 * Turns a received framing packet into a mobile configuration reply by skipping four payload bytes
 * and decoding the rest as a MobileConfiguration.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class MobileConfigurationReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public MobileConfigurationReceivedPacket(MeTransceiverFramingPacket framingPacket)
            : base(framingPacket)
        {
            Stream stream = framingPacket.Payload;
            // The skip is relative to wherever the payload stream stands after the base
            // constructor.
            stream.Seek(4, SeekOrigin.Current);

            MobileConfiguration = new MobileConfiguration(stream);
        }

        public MobileConfiguration MobileConfiguration { get; private set; }
    }
}
