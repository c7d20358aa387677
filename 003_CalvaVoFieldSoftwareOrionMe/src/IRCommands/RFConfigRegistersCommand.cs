/*
 * Fetches and stores the radio configuration registers over the infrared link. Get sends an empty
 * request and builds an RfConfigRegisters object from the reply stream. Set serialises such an
 * object into the request and returns the device's one-byte status.
 */
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RFConfigRegistersCommand
    {
        const byte GetRFConfigRegistersCommand = 0x21, SetRFConfigRegistersCommand = 0x22;

        IRawCommunications comLayer;

        public RFConfigRegistersCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }


        public RfConfigRegisters Get()
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = GetRFConfigRegistersCommand };
            var requestStream = request.GetRequestStream();


            // No payload is written, so the request consists of the message type alone.
            var response = request.GetResponse();

            if (response.MessageType != GetRFConfigRegistersCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x21");
            }



            var responseStream = response.GetResponseStream();
            // RfConfigRegisters consumes the reply stream directly, so its read layout must match
            // the device's reply format.
            var currentState = new RfConfigRegisters(responseStream);


            return currentState;
        }


        public SetResponse Set(RfConfigRegisters rfConfReg ) {

            var request = new OrionMeIRRequest(comLayer) { MessageType = SetRFConfigRegistersCommand };
            var requestStream = request.GetRequestStream();


            // The registers serialise themselves into the request body before the request is sent.
            rfConfReg.writeToStream(requestStream);
            
            var response = request.GetResponse();



            if (response.MessageType != SetRFConfigRegistersCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x22");
            }



            var responseStream = response.GetResponseStream();

            int responseCode = responseStream.ReadByte();

            // The first reply byte becomes the SetResponse result.
            return (SetResponse)responseCode;


        }
     }
}
