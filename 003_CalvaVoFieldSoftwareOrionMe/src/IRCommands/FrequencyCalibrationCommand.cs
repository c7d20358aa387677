/*
 * Reads and writes a one-byte frequency calibration value over IR, using message 0x2E to read and
 * 0x2F to write. Each call builds a new request, waits for the reply and throws if the reply's
 * message type differs from the one sent.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class FrequencyCalibrationCommand
    {
        private const byte GetMessageCommand = 0x2E;
        private const byte SetMessageCommand = 0x2F;
        private IRawCommunications comLayer;

        public FrequencyCalibrationCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte Get()
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetMessageCommand;

            IResponse response = request.GetResponse();
            if (response.MessageType != GetMessageCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetMessageCommand.ToString("X2", System.Globalization.CultureInfo.InvariantCulture));

            // An empty body makes ReadByte return -1, which the byte cast turns into 255.
            return (byte)response.GetResponseStream().ReadByte();
        }

        public SetResponse Set(byte value)
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetMessageCommand;

            var requestStream = request.GetRequestStream();
            // The value is the entire request body.
            requestStream.WriteByte(value);

            IResponse response = request.GetResponse();
            if (response.MessageType != SetMessageCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetMessageCommand.ToString("X2", System.Globalization.CultureInfo.InvariantCulture));

            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
