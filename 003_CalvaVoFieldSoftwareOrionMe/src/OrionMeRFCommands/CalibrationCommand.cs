/*
 * Reads and sets an endpoint's calibration byte over the RF transceiver protocol. Each operation
 * builds a checksummed frame, registers a callback that matches replies by source serial number
 * and message type 0x3C, then sends the frame. The blocking overloads wrap the callback versions
 * with a ManualResetEvent and wait up to 16 seconds, returning null if no reply arrives in time.
 */
using System;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands
{
    public class CalibrationCommand
    {
        ITransceiverProtocol protocol;

        public CalibrationCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public CalibrationReceivedPacket Get(UInt32 serialNumber)
        {
            CalibrationReceivedPacket getPacket = null;
            // The event is set from the callback, which may run on another thread, and WaitOne
            // releases the caller once it is set.
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            Get(serialNumber, packet =>
                {
                    getPacket = packet;
                    waitHandle.Set();
                });

            // The timeout result is ignored. getPacket stays null unless the callback has already
            // run, and a reply that arrives later is dropped.
            waitHandle.WaitOne(16000, false);

            return getPacket;
        }

        public void Get(UInt32 serialNumber, Action<CalibrationReceivedPacket> callback)
        {
            // Frame layout: 0x54, 0x00, length byte, serial number little-endian, padding, command
            // 0x2E, padding, checksum, then a trailing 0x0D.
            RollingChecksumStream s = new RollingChecksumStream();
            s.WriteByte(0x54);
            s.WriteByte(0x00);
            s.WriteByte(0x0D);
            s.WriteLittleEndian(serialNumber);
            s.AddPadding(0, 4);
            s.WriteByte(0x2E);
            s.AddPadding(0, 4);
            s.WriteCheckSum();
            s.WriteByte(0x0D);

            // The callback is registered before the frame is sent, so a reply that arrives
            // immediately can still be matched.
            protocol.RegisterAutoRemoveCallback(packet =>
            {
                // If the matched packet is not a CalibrationReceivedPacket, the as cast gives null
                // and the callback receives null.
                callback(packet as CalibrationReceivedPacket);
            },
                 packet =>
                 {
                     // The reply must come from the addressed serial number and carry type 0x3C.
                     // Get and Set use the same reply type.
                     return packet.Source == serialNumber && packet.MessageType == 0x3C;
                 });

            protocol.SendCommand(s.ToArray(), 0xfe);
        }

        public CalibrationReceivedPacket Set(uint serialNumber, byte calibration)
        {
            CalibrationReceivedPacket setPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            Set(serialNumber, calibration, packet =>
            {
                setPacket = packet;
                waitHandle.Set();
            });

            // As with Get, the method waits up to 16 seconds and returns null when no matching
            // reply has arrived by then.
            waitHandle.WaitOne(16000, false);

            return setPacket;
        }

        /// <summary>
        /// Same frame as Get, but with command 0x2F and the calibration byte placed before the
        /// checksum, counted in the length byte.
        /// </summary>
        public void Set(uint serialNumber, byte calibration, Action<CalibrationReceivedPacket> callback)
        {
            RollingChecksumStream s = new RollingChecksumStream();
            s.WriteByte(0x54);
            s.WriteByte(0x00);
            s.WriteByte(0x0E);
            s.WriteLittleEndian(serialNumber);
            s.AddPadding(0, 4);
            s.WriteByte(0x2F);
            s.AddPadding(0, 4);
            s.WriteByte(calibration);
            s.WriteCheckSum();
            s.WriteByte(0x0D);

            protocol.RegisterAutoRemoveCallback(packet =>
                {
                    callback(packet as CalibrationReceivedPacket);
                }, 
                 packet =>
                 {
                     // Replies are matched exactly as they are for Get, so a Get and a Set running
                     // at the same time for one serial number can each receive the other's reply.
                     return packet.Source == serialNumber && packet.MessageType == 0x3C;
                 });

            protocol.SendCommand(s.ToArray(), 0xfe);
        }
    }
}
