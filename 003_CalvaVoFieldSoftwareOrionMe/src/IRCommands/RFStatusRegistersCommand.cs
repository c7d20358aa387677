/*
 * Reads the radio status registers over the infrared link with a single message type. Get sends a
 * request with no payload, checks the reply type, and builds an RFStatusRegisters object from the
 * reply stream.
 */
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RFStatusRegistersCommand
    {
        const byte GetRFStatusRegistersCommand = 0x25;

        IRawCommunications comLayer;

        /// <summary>
        /// This constructor leaves the communication layer unassigned.
        /// </summary>
        public RFStatusRegistersCommand()
        {
        }

        public RFStatusRegistersCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }


        public RFStatusRegisters Get()
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = GetRFStatusRegistersCommand };
            var requestStream = request.GetRequestStream();


            var response = request.GetResponse();

            if (response.MessageType != GetRFStatusRegistersCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x25");
            }



            var responseStream = response.GetResponseStream();
            // RFStatusRegisters reads its fields straight from the reply stream.
            var currentState = new RFStatusRegisters(responseStream);


            return currentState;
        }

    }
}
