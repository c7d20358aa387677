/*
 * Runs channel setup by creating a new ChannelSetupCommand on the shared protocol for each call,
 * either with default channels or with the three given channel values.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class TransceiverCommunications : ITransceiverCommunications
    {
        ITransceiverProtocol protocol;

        public TransceiverCommunications(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public void SetupChannels()
        {
            new TransceiverCommands.ChannelSetupCommand(protocol).SetupChannels();
        }

        public void SetupSpecificChannels(byte low, byte medium, byte high)
        {
            new TransceiverCommands.ChannelSetupCommand(protocol).SetupSpecificChannels(low, medium, high);
        }
    }
}
