/*
 * Parses a received packet whose payload carries six little-endian 32-bit gateway values. All six
 * are read in order and only nonzero ones are kept, so an all-zero payload yields an empty list.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    using System.Collections.Generic;

    public class DiscoveryModeGatewaysHeardReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public DiscoveryModeGatewaysHeardReceivedPacket(MeTransceiverFramingPacket framingPacket)
            : base(framingPacket)
        {
            this.GatewaysHeard = new List<uint>();

            for (int i = 0; i < 6; i++)
			{
				uint gateway = framingPacket.Payload.ReadLittleEndianUInt32();

				if (gateway != 0)
				{
					GatewaysHeard.Add(gateway);
				}
			}
        }

        public IList<uint> GatewaysHeard { get; private set; } 
    }
}
