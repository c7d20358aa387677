using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
   /// <summary>
   /// Orion Me IR Comms layer for reading from the ME device.
   /// </summary>
   public class CurrentReadingCommand
   {
	  private const byte GetCurrentReading = 0x0f;
	  private const byte SetCurrentReading = 0x10;

	  private IRawCommunications comLayer;
	  /// <summary>
	  /// Initializes an instance of the Current Reading command for communicating with Orion ME 
	  /// </summary>
	  /// <param name="comLayer">IAP Serial port to communicate over</param>
	  public CurrentReadingCommand(IRawCommunications comLayer)
	  {
		 this.comLayer = comLayer;
	  }

	  /// <summary>
	  /// Gets the value of the current reading from the ME
	  /// </summary>
	  /// <param name="unit">Which unit(ADE or ELCD) to get the reading for</param>
	  /// <returns>The current reading as a 4 byte integer.</returns>
	  public uint Get(Unit unit)
	  {
		 OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
		 request.MessageType = GetCurrentReading;

		 // build command
		 Stream data = request.GetRequestStream();
		 // The only payload is the unit byte: First is 0, Second is 1.
		 data.WriteByte((byte)unit);

		 IResponse response = request.GetResponse();
		 // The reply must echo 0x0f before its 4 bytes are read as the reading.
		 if (response.MessageType != GetCurrentReading)
		 {
			throw new ApplicationException("Response message type mismatch expected 0x0f");
		 }

		 Stream responseData = response.GetResponseStream();
		 // The reading comes back as a 4-byte little-endian unsigned value.
		 return responseData.ReadLittleEndianUInt32();
	  }
	  
	  /// <summary>
	  /// Sets the value of the current reading in the ME
	  /// </summary>
	  /// <param name="unit">Which encoder (ADE or ELCD) the reading corresponds to</param>
	  /// <param name="currentReading">A 32 bit interger of an Orion ME reading.</param>
	  /// <returns>SetResponse indicating whether the value was written or not.</returns>
	  public SetResponse Set(Unit unit, uint currentReading)
	  {
		 OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
		 request.MessageType = SetCurrentReading;
		 
		 // build command
		 Stream data = request.GetRequestStream();
		 // The payload is 5 bytes: the unit byte, then the reading in little-endian order.
		 data.WriteByte((byte)unit);
		 // Example: unit Second with reading 1000 sends 01 E8 03 00 00.
		 data.WriteLittleEndian(currentReading);

		 IResponse response = request.GetResponse();
		 if (response.MessageType != SetCurrentReading)
		 {
			throw new ApplicationException("Response message type mismatch expected 0x10");
		 }
		 Stream responseData = response.GetResponseStream();
		 int setResponse = responseData.ReadByte();
		 // The status byte is cast directly to SetResponse without range checking.
		 return (SetResponse)setResponse;
		 
	  }

   }
}
