using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
   /// <summary>
   /// Provides access to the GPS Lattitude Longitide.
   /// </summary>
   public class GPSCoordinatesCommand
   {
	  private const byte GetGPSCoordinatesCommand = 0x19;
	  private const byte SetGPSCoordinatesCommand = 0x1A;

	  private IRawCommunications comLayer;

	  /// <summary>
	  /// Initializes an instance of the GPSCoordinates command for communicating with Orion ME devices
	  /// </summary>
	  /// <param name="comLayer">IAP Serial port to communicate over</param>
	  public GPSCoordinatesCommand(IRawCommunications comLayer)
	  {
		 this.comLayer = comLayer;
	  }

	  /// <summary>
	  /// Gets the GPS Coordinates
	  /// </summary>
	  /// <returns>A LocationLongLat object.</returns>
	  public LocationLongLat Get()
	  {
		 OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
		 request.MessageType = GetGPSCoordinatesCommand;
		 // No payload is written; the get command consists of the message type alone.
		 request.GetRequestStream();

		 IResponse response = request.GetResponse();
		 // The reply must echo 0x19, otherwise this throws instead of parsing the stream as a
		 // location.
		 if (response.MessageType != GetGPSCoordinatesCommand)
		 {
			throw new ApplicationException("Response message type mismatch expected 0x19");
		 }

		 Stream data = response.GetResponseStream();
		 return new LocationLongLat(data);
	  }

	  /// <summary>
	  /// Sets the GPS Coordinates
	  /// </summary>
	  /// <param name="location">The location to set.</param>
	  /// <returns>Response from the ME</returns>
	  public SetResponse Set(LocationLongLat location)
	  {
		 OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
		 request.MessageType = SetGPSCoordinatesCommand;

		 // build command
		 Stream data = request.GetRequestStream();
		 // Bytes go out in the order the location returns them; the device reads them
		 // positionally.
		 byte[] locationData = location.GetByteArrayForDeviceSetting();
		 for (int i = 0; i < locationData.Length; i++)
		 {
			data.WriteByte(locationData[i]);
		 }

		 IResponse response = request.GetResponse();
		 if (response.MessageType != SetGPSCoordinatesCommand)
		 {
			// A reply with any other type throws before the status byte is read.
			throw new ApplicationException("Response message type mismatch expected 0x1a");
		 }
		 Stream responseData = response.GetResponseStream();
		 int setResponse = responseData.ReadByte();
		 // The status byte is cast directly; an empty stream gives -1, which is none of the named
		 // values.
		 return(SetResponse)setResponse;
	  }
   }
}
