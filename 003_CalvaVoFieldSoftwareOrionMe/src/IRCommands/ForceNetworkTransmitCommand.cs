/*
 * Sends message type 98 with an empty body and checks that the reply echoes it. It returns the
 * reply's first byte as a SetResponse.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class ForceNetworkTransmitCommand
    {
        /// <summary>
        /// 98 decimal is 0x62, the value named in the mismatch message below.
        /// </summary>
        private const byte SetForceNetworkTransmitCommand = 98;
        private IRawCommunications comLayer;

        public ForceNetworkTransmitCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse ForceNetworkTransmit()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetForceNetworkTransmitCommand;
            request.GetRequestStream();

            IResponse response = request.GetResponse();
            if (response.MessageType != SetForceNetworkTransmitCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x62");
            }

            Stream responseStream = response.GetResponseStream();
            // An empty reply makes ReadByte return -1, which is cast to SetResponse unchanged.
            int result = responseStream.ReadByte();
            return (SetResponse)result;
        }
    }
}
