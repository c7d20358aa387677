using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
	/// <summary>
	/// Provides read/write access to the Cover Tamper flag.
	/// </summary>
	public class CoverTamperCommand
	{
		private const byte GetCoverRemovalCommand = 0x59;
		private const byte SetCoverRemovalCommand = 0x5A;

		private IRawCommunications comLayer;

		/// <summary>
		/// Initializes an instance of the Cover Tamper command for communicating with Orion ME devices
		/// </summary>
		/// <param name="comLayer">IAP Serial port to communicate over</param>
		public CoverTamperCommand(IRawCommunications comLayer)
		{
			this.comLayer = comLayer;
		}

		/// <summary>
		/// Reads the cover tamper flag  0 = No tamper , 1 = Tamper
		/// </summary>
		/// <returns>Returns the current cover tamper flag</returns>
		public byte Get()
		{
			OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
			request.MessageType = GetCoverRemovalCommand;
			// The request stream is opened but nothing is written, so the get command goes out
			// with no payload.
			request.GetRequestStream();

			IResponse response = request.GetResponse();
			// The reply must echo the request's message type; any other type throws instead of
			// being decoded as a tamper flag.
			if (response.MessageType != GetCoverRemovalCommand)
			{
				throw new ApplicationException("Response message type mismatch expected 0x59");
			}

			Stream data = response.GetResponseStream();
			// An empty response stream makes ReadByte return -1, which this cast turns into 255.
			return (byte)data.ReadByte();
		}

		/// <summary>
		/// Sets the cover tamper flag
		/// </summary>
		/// <returns>Sets the current cover removal flag to the passed in value  0 = No tamper , 1 = Tamper</returns>
		public SetResponse Set(byte tamperFlag)
		{
			OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
			request.MessageType = SetCoverRemovalCommand;

			// build command
			Stream data = request.GetRequestStream();
			// The payload is this single byte, sent as given with no range check.
			data.WriteByte(tamperFlag);

			IResponse response = request.GetResponse();
			if (response.MessageType != SetCoverRemovalCommand)
			{
				throw new ApplicationException("Response message type mismatch expected 0x5a");
			}
			Stream responseData = response.GetResponseStream();
			int setResponse = responseData.ReadByte();
			// The status byte is cast directly, so values other than 0, 0xFE and 0xFF become
			// unnamed SetResponse values.
			return (SetResponse)setResponse;
		}	
	}
}
