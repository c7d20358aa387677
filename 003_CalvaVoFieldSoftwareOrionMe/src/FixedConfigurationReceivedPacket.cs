/*
 * Wraps a received packet by skipping four payload bytes and parsing the rest as a
 * FixedConfiguration, passing true only when the message type is 0x37.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
	using System.IO;

	public class FixedConfigurationReceivedPacket : ParsedTransceiverReceivedPacket
	{
		public FixedConfigurationReceivedPacket(MeTransceiverFramingPacket framingPacket)
			: base(framingPacket)
		{
			Stream stream = framingPacket.Payload;

			stream.Seek(4, SeekOrigin.Current);
            FixedConfiguration = new FixedConfiguration(stream, framingPacket.MessageType == 0x37);
		}

		public FixedConfiguration FixedConfiguration { get; private set; }
	}
}
