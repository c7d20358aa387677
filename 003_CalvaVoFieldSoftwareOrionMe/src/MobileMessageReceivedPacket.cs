/*
 * Parses a mobile reading packet: two status bytes, then the current and midnight readings as
 * little-endian 32-bit values, then a third status byte for Gen2 message types 0x57 and 0x67. All
 * status bytes go to Status.Parse together. CreateDual builds two packets from one raw packet,
 * calling AdujstSerialNumber with true and with false.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    using System.Collections.Generic;

	public class MobileMessageReceivedPacket : ParsedTransceiverReceivedPacket
	{
		public MobileMessageReceivedPacket(MeTransceiverFramingPacket rawPacket)
			: base(rawPacket)
		{
			var stream = rawPacket.Payload;

			// The status bytes sit on both sides of the readings, so the buffer is sized for
			// Gen2's third byte up front and filled in two reads.
			var data = new byte[this.IsGen2 ? 3 : 2];

			stream.Read(data, 0, 2);

			this.CurrentReading = stream.ReadLittleEndianUInt32();
			this.MidnightReading = stream.ReadLittleEndianUInt32();

			if (this.IsGen2)
			{
				stream.Read(data, 2, 1);
			}

			this.Status = Status.Parse(data);
		}

        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeTransceiverFramingPacket rawPacket)
        {
            List<ParsedTransceiverReceivedPacket> list = new List<ParsedTransceiverReceivedPacket>();
            list.Add(new MobileMessageReceivedPacket(rawPacket).AdujstSerialNumber(true));
            list.Add(new MobileMessageReceivedPacket(rawPacket).AdujstSerialNumber(false));
            return list;
        }

		public uint CurrentReading { get; private set; }

		public bool IsGen2
		{
			get
			{
                return MessageType == 0x57 || MessageType == 0x67;
			}
		}

		public uint MidnightReading { get; private set; }

		public Status Status { get; private set; }
	}
}
