/*
 * Carries the settings for a communication test and serialises them into a request body with
 * WriteTo. The settings are destination, gateway address, channel, gateway transmit power, push
 * and delay flags, and rate. The setters for channel, transmit power, push and delay reject
 * out-of-range values with an ApplicationException. The constructor stores its arguments directly,
 * without those checks.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CommunicationTestModeData
    {
        /// <summary>
        /// Written as one byte by WriteTo: Handheld is 0, Gateway is 1.
        /// </summary>
        public enum Destinations : int
		{
            Handheld,
            Gateway
        }

        private Destinations destination;
        private uint gatewayAddress;
        private byte channel;
        private byte gwTxPwr;
        private byte gwPush;
        private byte gwDelay;
        private ushort commRate;

        /// <summary>
        /// Values given here skip the setter range checks, so an out-of-range channel or power
        /// passed to the constructor reaches WriteTo unchanged.
        /// </summary>
        public CommunicationTestModeData(Destinations destination, uint gatwayAddress, byte channel, byte gwTxPwr, byte gwPush, byte gwDelay, ushort commRate)
        {
            this.destination = destination;
            this.gatewayAddress = gatwayAddress;
            this.channel = channel;
            this.gwTxPwr = gwTxPwr;
            this.gwPush = gwPush;
            this.gwDelay = gwDelay;
            this.commRate = commRate;
        }

        public Destinations Destination
        {
            get { return destination; }
            set { destination = value; }
        }
        public uint GatewayAddress
        {
            get { return gatewayAddress; }
            set { gatewayAddress = value; }
        }
        public byte Channel 
        {
            get { return channel; }
            set 
            {
                // Both bounds are inclusive: 1 and 50 are accepted, 0 and 51 throw.
                if (value < 1 || value > 50)
                {
                    throw new ApplicationException("Channel out of range (1-50)");
                }
                channel = value;
            }
        }
        public byte GwTxPwr 
        {
            get { return gwTxPwr; }
            set 
            {
                if (value < 10 || value > 30)
                {
                    throw new ApplicationException("Gateway Transmit power out of range (10-30)");
                }
                gwTxPwr = value;

            }
        }
        public byte GwPush 
        {
            get { return gwPush; }
            set 
            {
                // Only 0 and 1 pass; any value from 2 up throws.
                if (value > 1)
                {
                    throw new ApplicationException("Gateway Push out of range (0,1)");
                }
                gwPush = value;
            }
        }
        public byte GwDelay 
        {
            get { return gwDelay; }
            set 
            {
                if (value > 1)
                {
                    throw new ApplicationException("Gateway Delay out of range (0,1)");
                }
                gwDelay = value;
            }
        }
        public ushort CommRate
        {
            get { return commRate; }
            set { commRate = value; }
        }

        /// <summary>
        /// Writes in a fixed order: the destination byte, the uint gateway address little-endian,
        /// channel, transmit power, push, delay, then the ushort rate little-endian. The getters
        /// used here apply no checks.
        /// </summary>
        public void WriteTo(Stream body)
        {
            body.WriteByte((byte)Destination); 
            body.WriteLittleEndian(GatewayAddress);
            body.WriteByte(Channel);
            body.WriteByte(GwTxPwr);
            body.WriteByte(GwPush);
            body.WriteByte(GwDelay);
            body.WriteLittleEndian(CommRate);
        }
    }
}
