using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.OrionMe
{
	/// <summary>
	/// Enumeration for acknowledgement responses
	/// </summary>
	public enum AcknowledgementResponse
	{
		/// <summary>
		/// The command is acknowledged and the endpoint will start the given operation
		/// </summary>
		Acknowledged = 0,
		/// <summary>
		/// The antenna was not properly streered  and to try the command again
		/// </summary>
		Retry = 1,
		/// <summary>
		/// The endpoint is not able to perform the given operation and the command is aborted
		/// </summary>
		Abort = 2,
	};

	/// <summary>
	/// Enumeration of encoder types
	/// </summary>
	public enum EncoderType
	{
		/// <summary>
		/// Encoder type has not been set
		/// </summary>
		NotSet = 0, 
		/// <summary>
		/// Sensus protocol
		/// </summary>
		SensusProtocol = 1,
		/// <summary>
		/// Neptune R900
		/// </summary>
		NeptuneProRead = 2, 
		/// <summary>
		/// Elster AMCO V200
		/// </summary>
		ElsterAMCO = 3,
		/// <summary>
		/// Neptune ARB-V
		/// </summary>
		NeptuneARBV = 4,
		/// <summary>
		/// Invision ITRON
		/// </summary>
		INVISION = 5,
		/// <summary>
		/// Old sensus protocol
		/// </summary>
		OldSensus = 6
	}; 

	/// <summary>
	/// An enumeration containing the various endpoint types.
	/// </summary>
	public enum EndpointType
	{
		/// <summary>
		/// Remote transceptor read
		/// </summary>
		RTR = 0,
		/// <summary>
		/// Automned data exchange endpoint
		/// </summary>
		ADE = 1,
		/// <summary>
		/// Diaphragm in ground gas meter
		/// </summary>
		GasIntegral = 2,
		/// <summary>
		/// zipper tape ELCD endpoint
		/// </summary>
		ELCD = 3,
		/// <summary>
		/// Legacy Electronic Permalog Transceiver
		/// </summary>
		Permalog = 4,
		/// <summary>
		/// Gas diaphram meter remote
		/// </summary>
		GasRemote = 5,
		/// <summary>
		/// Magnetic meter endpoint
		/// </summary>
		MagMeter = 6,
		/// <summary>
		/// Wall mounted module
		/// </summary>
		WMM = 7,
		/// <summary>
		/// Dual endpoints            
		/// </summary>
		DualRTR = 10,
		/// <summary>
		/// Dual endpoints
		/// </summary>
		DualADE = 11,
		/// <summary>
		/// Dual endpoints
		/// </summary>
		DualELCD = 13,
		/// <summary>
		/// Dual endpoints
		/// </summary>
		DualPermalog = 14,
		/// <summary>
		/// Dual endpoints
		/// </summary>
		DualGasRemote = 15,
		/// <summary>
		/// Dual endpoints
		/// </summary>
		DualMagMeter = 16,
		/// <summary>
		/// Repeater
		/// </summary>
		Repeater = 20, 
		/// <summary>
		/// Repeater endpoint that is reporting a gas meter's reading
		/// </summary>
		RepeatedGas = 21, 
		/// <summary>
		/// Repeater endpoint that is reporting a water meter's reading
		/// </summary>
		RepeatedWater = 22,
		/// <summary>
		/// Repeater endpoint that is reporting an electric meter's reading
		/// </summary>
		RepeatedPermalog = 23,
	};

	/// <summary>
	/// Enumeration of firmware types
	/// </summary>
	public enum FirmwareType
	{
		/// <summary>
		/// Orion SE (Standard Endpoint)
		/// </summary>
		OrionSE = 0, 
		/// <summary>
		/// Orion CE (Communication Endpoint)
		/// </summary>
		OrionCE = 1, 
		/// <summary>
		/// MBus 868MHz Radio
		/// </summary>
		MBus868Radio = 2,
		/// <summary>
		/// Orion SE Repeater firmware
		/// </summary>
		OrionRepeater = 3, 
		/// <summary>
		/// Orion SE (Special firmware for testing)
		/// </summary>
		OrionSETest = 0xff
	}

	/// <summary>
	/// An IR Communications layer for communicating with the CE unit
	/// </summary>
	public interface IOrionCeIRCommunications : IDisposable
	{
		/// <summary>
		/// Gets the current operating mode of the Orion CE device
		/// </summary>
		/// <param name="endpointType"></param>
		/// <param name="serialNumber">The current operating mode of the Orion CE device.</param>
		/// <returns></returns>
		OperatingMode GetOperatingMode(EndpointType endpointType, uint serialNumber);

		/// <summary>
		/// Gets the current meter reading
		/// </summary>
		/// <param name="endpointType"></param>
		/// <returns>A 32bit unsigned integer that represents the current meter reading</returns>
		uint GetReading(EndpointType endpointType);

		/// <summary>
		/// Gets the reading ratio denominator
		/// </summary>
		/// <returns>Byte value representing the denominator of the ratio</returns>
		byte GetReadingRatioDenominator();

		/// <summary>
		/// Gets the reading ratio numerator
		/// </summary>
		/// <returns>Byte value representing the numerator of the ratio</returns>
		byte GetReadingRatioNumerator();

		/// <summary>
		/// Gets the rollover for the meter reading
		/// </summary>
		/// <returns>32bit unsigned integer of the rollover value</returns>
		uint GetReadingRollover();

		/// <summary>
		/// Gets the serial number
		/// </summary>
		/// <param name="endpointType"></param>
		/// <returns>Serial number of the device</returns>
		uint GetSerialNumber(EndpointType endpointType);

		/// <summary>
		/// Gets the status of the CE device
		/// </summary>
		/// <returns>CeStatus is the return type</returns>
		CeStatus GetStatus();

		/// <summary>
		/// Pauses the CE if it is in the sleep/wake mode. Doesn't do anything if not in sleep/wake
		/// </summary>
		void PauseRadio();

		/// <summary>
		/// Sets the current meter reading
		/// </summary>
		/// <param name="reading">32bit unsigned integer containing the reading</param>
		/// <param name="endpointType"></param>
		void SetReading(uint reading, EndpointType endpointType);

		/// <summary>
		/// Sets the reading ratio denominator
		/// </summary>
		/// <param name="denomiator">Value of the denominator to set into the CE</param>
		void SetReadingRatioDenominator(byte denomiator);

		/// <summary>
		/// Sets the reading ratio numerator
		/// </summary>
		/// <param name="numerator">Value of the numerator to set into the CE</param>
		void SetReadingRatioNumerator(byte numerator);

		/// <summary>
		/// Sets the rollover for the meter reading
		/// </summary>
		/// <param name="rollover">32bit unsigned integer of the rollover value</param>
		void SetReadingRollover(uint rollover);

		/// <summary>
		/// Resumes the CE if it is in the sleep/wake mode. Doesn't do anything if not in sleep/wake
		/// </summary>
		void StartRadio();

		/// <summary>
		/// Starts High Power Mode for the specified number of minutes
		/// </summary>
		/// <param name="minutes">Time to be in high power mode in seconds</param>
		void StartHighPower(int minutes);

		/// <summary>
		/// Stops the CE and does a graceful shutdown. Useful when you need the CE to get off the air
		/// enough so you can communicate with it.
		/// </summary>
		void StopRadio();
	}

	/// <summary>
	/// Interface for IR communcations with an ME device
	/// </summary>
	public interface IOrionMeIRCommunications : IDisposable
	{
		/// <summary>
		/// Enters the endpoint into bootload mode and specifies the bootload file size and checksum
		/// </summary>
		/// <param name="fileSize">The size of the complete bootload package file in bytes</param>
		/// <param name="password"></param>
		/// <param name="version"></param>
		/// <param name="fileChecksum">The 32-bit checksum of the entire contents of the file as it stands in the field</param>
		/// <returns>
		/// 	<see cref="SetResponse"/>
		/// </returns>
		SetResponse BootloadEnter(ushort fileSize, uint password, ushort version, uint fileChecksum);

		/// <summary>
		/// Gets the list of assigned endpoints if the endpoint is assigned to any repeaters, gateways
		/// Wall Mounted Modules, or ILOVPNs.
		/// </summary>
		/// <returns>A list containing the serial numbers of the assigned endpoints</returns>
		IList<uint> GetAssignedEndpoints();

		/// <summary>
		/// Gets the current meter reading for the given unit (ADE or ELCD)
		/// </summary>
		/// <param name="unit">Which unit (ADE or ELCD) to get the reading for</param>
		/// <returns>A 32bit integer of the current reading</returns>
		uint GetCurrentReading(Unit unit);

		/// <summary>
		/// Gets the current time of the unit
		/// </summary>
		/// <returns>A <see cref="DateTime"/> containing the current date/time of the endpoint.</returns>
		DateTime GetCurrentTime();

		/// <summary>
		/// Reads the current extended status mask from the endpoint
		/// </summary>
		/// <param name="unit">Which unit (ADE or ELCD) to get the reading for</param>
		/// <returns>The current extended configuration mask</returns>
		Status GetExtendedStatus(Unit unit);

		/// <summary>
		/// Gets the current ME application firmware version 
		/// </summary>
		/// <returns>Firmware version object which contains major, minor and type</returns>
		FirmwareVersion GetFirmwareVersion();

		/// <summary>
		/// Gets the power level setting of the ME's Fixed radios.
		/// </summary>
		/// <returns>An enumerated power level of -3 to 2</returns>
		byte GetFixedPowerLevel();

		/// <summary>
		/// Gets the current frequency calibration data from the endpoint.
		/// </summary>
		/// <returns>A value between -128 to 127 kHz</returns>
		byte GetFrequencyCalibration();

		/// <summary>
		/// Gets the power level setting of the ME's
		///Mobile radios.  This is the lowest of the narrowband and FHSS power levels.  Only
		///used for the gen 1 ME's.
		/// </summary>
		/// <returns>An enumerated power level of -3(lowest) to 2(highest)</returns>
		byte GetMobilePowerLevel();

		/// <summary>
		/// Gets the mobile schedule
		/// </summary>
		/// <returns>A <see cref="MobileScheduleData"/> object containing a time slot, operating mode, interval</returns>
		MobileScheduleData GetMobileSchedule();

		/// <summary>
		/// Gets the mobile time synced reading.
		/// </summary>
		/// <param name="unit">Which unit (ADE or ELCD) to get the reading for</param>
		/// <returns>The current reading of the ME.</returns>
		uint GetMobileTimeSyncedReading(Unit unit);

		/// <summary>
		/// Gets the mobile transmit mode data
		/// </summary>
		/// <returns>A <see cref="TransmitModeData"/> object containing the transmit mode data</returns>
		TransmitModeData GetMobileTransmitMode();

		/// <summary>
		/// Gets the power level setting of the Mobile Narrowband Radio
		/// </summary>
		/// <returns>An enumerated power level of -3(lowest) to 2(highest)</returns>
		byte GetNarrowbandPowerLevel();

		/// <summary>
		/// Gets the operating mode of the Endpoint
		/// </summary>
		/// <returns>An <see cref="OperatingMode"/> object containing the current mode of the endpoint.</returns>
		OperatingMode GetOperatingMode();

		/// <summary>
		/// Gets the operational mode of the ME repeater
		/// </summary>
		/// <returns>An Operational mode of the Repeater <see cref="RepeaterOperationalMode"/></returns>
		RepeaterOperationalMode GetRepeaterOperationalMode();

		/// <summary>
		/// Gets the serial number of the unit (ADE or ELCD)
		/// </summary>
		/// <param name="unit">Whice unit(ADE or ELCD) to get the serial number from</param>
		/// <returns>Serial number of the unit</returns>
		uint GetSerialNumber(Unit unit);

		/// <summary>
		/// Gets the current Transmit time slot of the endpoint
		/// </summary>
		/// <returns>An unsigned short which is the offset in milliseconds</returns>
		ushort GetTransmitTimeSlot();

		/// <summary>
		/// Gets the profile interval off the endpoint. Gen2 only.
		/// </summary>
		/// <returns></returns>
		byte GetProfileInterval();

		/// <summary>
		/// Gets the ADE scan interval off the endpoint. Gen2 only.
		/// </summary>
		/// <returns></returns>
		ushort GetADEScanInterval();
		
		/// <summary>
		/// Sends a 64 data bytes one after the other and the endpoint uses those bytes to program and flash itself.
		/// </summary>
		/// <param name="data">A byte array where size is an 8 bit multiple. (E.g. 0,8,16,32,64,72,80 etc. )</param>
		/// <returns><see cref="SetResponse"/></returns>
		SetResponse ProgramBlock(byte[] data);

		/// <summary>
		/// Sets the list of assigned endpoints if the endpont is assigned to any repeater, gateway,
		/// Wall Mounted Module, or ILOVPN.
		/// </summary>
		/// <param name="endpoints">A list containing the serial numbers of the assigned endpoints. To unassigned, just send an empty list</param>
		/// <returns><see cref="SetResponse"/></returns>
		SetResponse SetAssignedEndpoints(IList<uint> endpoints);

		/// <summary>
		/// Sets the current meter reading
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="curentReading"></param>
		/// <returns></returns>
		SetResponse SetCurrentReading(Unit unit, uint curentReading);

		/// <summary>
		/// Sets the current date + time into the ME device.
		/// </summary>
		/// <param name="time">DateTime object containing the current time.</param>
		/// <returns><see cref="SetResponse"/></returns>
		SetResponse SetCurrentTime(DateTime time);

		/// <summary>
		/// Sets the extended status of the endpoint.  This should only be sent when the unit is onlin.( in IR range and yellow LED.
		/// </summary>
		/// <param name="data">An <see cref="Status"/> object containing the status mask for the endpoint.</param>
		/// <param name="unit">Which unit(ADE or ELCD) to get the reading for</param>
		/// <returns><see cref="SetResponse"/></returns>
		SetResponse SetExtendedStatus(Status data, Unit unit);

		/// <summary>
		/// Sets the frequency calibration value
		/// </summary>
		/// <param name="value">A value between -128 to 127 kHz</param>
		/// <returns>The frequency calibration value</returns>
		SetResponse SetFrequencyCalibration(byte value);

		/// <summary>
		/// Sets the Narroband or higher power fixed radio to the given strength
		/// </summary>
		/// <param name="value">An enumerated power level of -3(lowest) to 2(highest)</param>
		/// <returns>The current FixedPowerLevel of the ME</returns>
		SetResponse SetFixedPowerLevel(byte value);

		/// <summary>
		/// Sets the lowest power level of the ME's Mobile radios.  Only used for Gen1 devices
		/// </summary>
		/// <param name="value">An enumerated power level of -3(lowest) to 2(highest)</param>
		/// <returns></returns>
		SetResponse SetMobilePowerLevel(byte value);

		/// <summary>
		/// Sets the mobile reception schedule of the ME.
		/// </summary>
		/// <param name="data">A <see cref="MobileScheduleData"/> object containing the time slot, operating mode, and interval.</param>
		/// <returns></returns>
		SetResponse SetMobileSchedule(MobileScheduleData data);

		/// <summary>
		/// Sets the Narrowband and FHSS power level.
		/// </summary>
		/// <param name="value">An enumerated power level of -3(lowest) to 2(highest)</param>
		/// <returns><see cref="TransmitModeData.TransmitMode"/></returns>
		SetResponse SetMobileTransmitMode(TransmitModeData value);

		/// <summary>
		/// Sets the Narrowband power level.
		/// </summary>
		/// <param name="value">An enumerated power level of -3(lowest) to 2(highest)</param>
		/// <returns>The current NarrowbandPowerLevel of the ME</returns>
		SetResponse SetNarrowbandPowerLevel(byte value);

		/// <summary>
		/// Sets the operating mode of the Endpoint.
		/// </summary>
		/// <param name="mode">An <see cref="OperatingMode"></see> object containing the current mode of the endpoint.</param>
		/// <returns></returns>
		SetResponse SetOperatingMode(OperatingMode mode);

		/// <summary>
		/// Sets the operational mode of the ME repeater
		/// </summary>
		/// <param name="value">An Operational mode of the Repeater <see cref="RepeaterOperationalMode"/></param>
		/// <returns><see cref="SetResponse"/></returns>
		SetResponse SetRepeaterOperationalMode(RepeaterOperationalMode value);

		/// <summary>
		/// Sets the serial number
		/// </summary>
		/// <param name="unit">Which endpoint (ADE or ELCD) the setting pertains to</param>
		/// <param name="serialNumber"></param>
		/// <returns></returns>
		SetResponse SetSerialNumber(Unit unit, uint serialNumber);

		/// <summary>
		/// Sets the Transmit time slot of the endpoint
		/// </summary>
		/// <param name="transmitTimeSlot">An unsigned short which is the offset in milliseconds</param>
		/// <returns></returns>
		SetResponse SetTransmitTimeSlot(ushort transmitTimeSlot);

		/// <summary>
		/// Sets the profile interval off the endpoint. Gen2 only
		/// </summary>
		/// <param name="interval"></param>
		/// <returns></returns>
		SetResponse SetProfileInterval(byte interval);

		/// <summary>
		/// Sets the ADE scan interval off the endpoint. Gen2 only
		/// </summary>
		/// <param name="interval"></param>
		/// <returns></returns>
		SetResponse SetADEScanInterval(ushort interval);
	}

	/// <summary>
	/// An RF communications interface for some settings where IR isn't appropriate.
	/// </summary>
	public interface IOrionMeRFCommunications : IDisposable
	{
		/// <summary>
		/// Gets the current calibration data from the endpoint.
		/// </summary>
		/// <returns>A value between -128 to 127 kHz</returns>
		byte? GetCalibration(uint serialNumber);

		/// <summary>
		/// Gets the frequency calibration asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="callback">The callback containing the frequency calibration value</param>
		void GetCalibration(uint serialNumber, Action<byte> callback);

		/// <summary>
		/// Reads the extended status from the endpoint
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <returns>
		/// The current extended status mask
		/// </returns>
		Status GetExtendedStatus(uint serialNumber);

		/// <summary>
		/// Reads the extended status from the endpoint asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="callback">The callback containing the current extended status mask</param>
		void GetExtendedStatus(uint serialNumber, Action<Status> callback);

		/// <summary>
		/// Reads the fixed configuration from the endpoint
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <returns>The current fixed endpoint configuration</returns>
		FixedConfiguration GetFixedConfiguration(uint serialNumber);

		/// <summary>
		/// Gets the fixed configuration asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="callback">The callback containing the current fixed endpoint configuration</param>
		void GetFixedConfiguration(uint serialNumber, Action<FixedConfiguration> callback);

		/// <summary>
		/// Maps the periodic Narrowband's frequency channels and returns the data from the study
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <returns>
		///   <see cref="FlowRateResults"/>
		/// </returns>
		FlowRateResults GetFlowRateStudyResults(uint serialNumber);

		/// <summary>
		/// Gets the flow rate study results asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="callback">The callback containing the flow rate study results</param>
		void GetFlowRateStudyResults(uint serialNumber, Action<FlowRateResults> callback);

		/// <summary>
		/// Reads the Mobile configuration from the endpoint
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio endpoint</param>
		/// <returns>The current mobile endpoint configuration</returns>
		MobileConfiguration GetMobileConfiguration(uint serialNumber);

		/// <summary>
		/// Gets the mobile configuration asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="callback">The callback containing the current mobile endpoint configuration</param>
		void GetMobileConfiguration(uint serialNumber, Action<MobileConfiguration> callback);

		/// <summary>
		/// Gets the current version of the firmware on the endpoint
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio endpoint</param>
		/// <returns>A version object which can have a version, endpoint type, firmware type</returns>
		FirmwareVersion GetVersion(uint serialNumber);

		/// <summary>
		/// Gets the firmware version asynchronously on the endpoint
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio endpoint</param>
		/// <param name="callback">The callback containing the endpoint firmware version object</param>
		void GetVersion(uint serialNumber, Action<FirmwareVersion> callback);

		/// <summary>
		/// Sets the frequency calibration value
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="calibration">A value between -128 to 127 kHz</param>
		/// <returns>The frequency calibration value</returns>
		byte? SetCalibration(uint serialNumber, byte calibration);

		/// <summary>
		/// Sets the frequency calibration value asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="calibration">A value between -128 to 127 kHz</param>
		/// <param name="callback">The callback containing the frequency calibration value</param>
		void SetCalibration(uint serialNumber, byte calibration, Action<byte> callback);

		/// <summary>
		/// Sets the fixed radio configuration of an endpoint and can specifically set a flow rate study
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="configuration">An object of the endpoint configuration</param>
		/// <returns></returns>
		FixedConfiguration SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration);

		/// <summary>
		/// Sets the fixed radio configuration asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="configuration">An object of the endpoint configuration</param>
		/// <param name="callback">The callback containing the current fixed endpoint configuration settings</param>
		void SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration, Action<FixedConfiguration> callback);

		/// <summary>
		/// Sets the Mobile radio configuration
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="configuration">An object of the endpoint configuration</param>
		/// <returns></returns>
		MobileConfiguration SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration);

		/// <summary>
		/// Sets the Mobile radio configuration asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="configuration">An object of the endpoint configuration</param>
		/// <param name="callback">The callback containing the current mobile endpoint configuration settings</param>
		void SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration, Action<MobileConfiguration> callback);

		/// <summary>
		/// Orders a periodic Narrowband radio to start a flow rate study
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <returns>
		///   <see cref="AcknowledgementResponse"/>
		/// </returns>
		AcknowledgementResponse? StartFlowRateStudy(uint serialNumber);

		/// <summary>
		/// Streams the command to start a flow rate study asynchronously
		/// </summary>
		/// <param name="serialNumber">Serial number of the radio</param>
		/// <param name="callback">The callback containing the acknowledgement response</param>
		void StartFlowRateStudy(uint serialNumber, Action<AcknowledgementResponse> callback);
	}

	/// <summary>
	/// Transceiver interface allowing for several API calls to be sent to the transceiver
	/// </summary>
	public interface ITransceiverCommunications
	{
		/// <summary>
		/// Sets up the channels for the ME to receive packets from the Interal Transceiver on
		/// </summary>
		void SetupChannels();

		/// <summary>
		/// Sets up specific channels for the ME to receive packets from the Interal Transceiver
		/// </summary>
		void SetupSpecificChannels(byte low, byte medium, byte high);
	}

	/// <summary>
	/// Interface for calling communication methods with the transceiver
	/// </summary>
	public interface ITransceiverProtocol : IDisposable
	{
		/// <summary>
		/// Registers a callback which is removed after it has been executed.
		/// </summary>
		/// <param name="action">Action to execute when a packet arrives.</param>
		void RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action);

		/// <summary>
		/// Registers a callback which will only be executed if the supplied predicate evaluates to the value passed.
		/// </summary>
		/// <param name="action">Action to execute when the predicate evaluates to true.</param>
		/// <param name="filter">Predicate to use for filtering, a null value evaluates to always true</param>
		void RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter);

		/// <summary>
		/// Adds a handler to the packet arriving event specifically for an endpoint.
		/// </summary>
		/// <param name="action">Action to execute when the predicate evaluates to true.</param>
		void RegisterCallback(Action<ParsedTransceiverReceivedPacket> action);

		/// <summary>
		/// Adds a handler to the packet arriving event specifically for an endpoint.
		/// </summary>
		/// <param name="action">Action to execute when the predicate evaluates to true.</param>
		/// <param name="filter">Predicate to use for filtering, a null value evaluates to always true</param>
		void RegisterCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter);

		/// <summary>
		/// Sends a command to the transceiver
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="expectedResponseMessageType"></param>
		/// <returns></returns>
		ParsedTransceiverReceivedPacket SendCommand(byte[] buffer, byte expectedResponseMessageType);

	}

	/// <summary>
	/// An enumeration of the magmeter measuring modes.  Must be sent with magmeter configuration packet
	/// </summary>
	public enum MagMeterMeasuringMode
	{
		/// <summary>
		/// Meter will not accumulate backwards flow
		/// </summary>
		Unidirectional = 0, 
		/// <summary>
		/// Meter will record backwards flow
		/// </summary>
		Bidirectional = 1
	}; 

	/// <summary>
	/// An enumeration that tells the CE to send the proper unit to calculate from Hz to
	///Gallons.  The user shouldn't have to worry about this.  This needs to be sent with the
	///Magmeter configuration.
	/// </summary>
	public enum MagMeterProductCode
	{
		/// <summary>
		/// M2000 Meter
		/// </summary>
		M2000 = 0x01, 
		/// <summary>
		/// M5000 Meter
		/// </summary>
		M5000 = 0x02, 
		/// <summary>
		/// M1500 Meter
		/// </summary>
		M1500 = 0x03, 
		/// <summary>
		/// M1000R Meter
		/// </summary>
		M1000R = 0x04,
		/// <summary>
		/// M5000R Meter
		/// </summary>
		M5000R = 0x05
	}; 

	/// <summary>
	/// An enumeration representing the size of the magmeter attached to the ME device
	/// </summary>
	public enum MagMeterSize
	{
		/// <summary>
		/// Other
		/// </summary>
		Other = 0x00,
		/// <summary>
		/// 6 millimeter meter size
		/// </summary>
		SixMillimeters,
		/// <summary>
		/// 8 millimeter meter size
		/// </summary>
		EightMillimeters,
		/// <summary>
		/// 10 millimeter meter size
		/// </summary>
		TenMillimeters,
		/// <summary>
		/// 15 millimeter meter size
		/// </summary>
		FifteenMillimeters,
		/// <summary>
		/// 20 millimeter meter size
		/// </summary>
		TwentyMillimeters,
		/// <summary>
		/// 25 millimeter meter size
		/// </summary>
		TwentyFiveMillimeters,
		/// <summary>
		/// 32 millimeter meter size
		/// </summary>
		ThrityTwoMillimeters,
		/// <summary>
		/// 40 millimeter meter size
		/// </summary>
		ForityMillimeters,
		/// <summary>
		/// 50 millimeter meter size
		/// </summary>
		FiftyMillimeters,
		/// <summary>
		/// 65 millimeter meter size
		/// </summary>
		SixityFiveMillimeters,
		/// <summary>
		/// 80 millimeter meter size
		/// </summary>
		EightyMillimeters,
		/// <summary>
		/// 100 millimeter meter size
		/// </summary>
		OneHundredMillimeters,
		/// <summary>
		/// 125 millimeter meter size
		/// </summary>
		OneHundredTwentyFiveMillimeters,
		/// <summary>
		/// 150 millimeter meter size
		/// </summary>
		OneHundredFiftyMillimeters,
		/// <summary>
		/// 200 millimeter meter size
		/// </summary>
		TwoHundredMillimeters,
		/// <summary>
		/// 250 millimeter meter size
		/// </summary>
		TwoHundredFiftyMillimeters,
		/// <summary>
		/// 300 millimeter meter size
		/// </summary>
		ThreeHundredMillimeters,
		/// <summary>
		/// 350 millimeter meter size
		/// </summary>
		ThreeHundredFiftyMillimeters,
		/// <summary>
		/// 400 millimeter meter size
		/// </summary>
		FourHundredMillimeters,
		/// <summary>
		/// 450 millimeter meter size
		/// </summary>
		FourHundredFiftyMillimeters,
		/// <summary>
		/// 500 millimeter meter size
		/// </summary>
		FiveHundredMillimeters,
		/// <summary>
		/// 550 millimeter meter size
		/// </summary>
		FiveHundredFiftyMillimeters,
		/// <summary>
		/// 600 millimeter meter size
		/// </summary>
		SixHundredMillimeters,
		/// <summary>
		/// 700 millimeter meter size
		/// </summary>
		SevenHundredMillimeters,
		/// <summary>
		/// 750 millimeter meter size
		/// </summary>
		SevenHundredFiftyMillimeters,
		/// <summary>
		/// 800 millimeter meter size
		/// </summary>
		EightHundredMillimeters,
		/// <summary>
		/// 900 millimeter meter size
		/// </summary>
		NineHundredMillimeters,
		/// <summary>
		/// 1000 millimeter meter size
		/// </summary>
		OneThousandMillimeters,
		/// <summary>
		/// 1050 millimeter meter size
		/// </summary>
		OneThousandFiftyMillimeters,
		/// <summary>
		/// 1200 millimeter meter size
		/// </summary>
		OneThousandTwoHundredMillimeters,
		/// <summary>
		/// 1400 millimeter meter size
		/// </summary>
		OneThousandFourHundredMillimeters,
		/// <summary>
		/// 1600 millimeter meter size
		/// </summary>
		OneThousandSixHundredMillimeters,
		/// <summary>
		/// 1800 millimeter meter size
		/// </summary>
		OneThousandEightHundredMillimeters,
		/// <summary>
		/// 2000 millimeter meter size
		/// </summary>
		TwoThousandMillimeters,
	}; 

	/// <summary>
	/// An enumeration representing the unit of measure the ME device should send with a magmeter
	/// </summary>
	public enum MagMeterUnitOfMeasure
	{
		/// <summary/>
		L, 
		/// <summary/>
		HL, 
		/// <summary/>
		M3,
		/// <summary/>
		FT3, 
		/// <summary/>
		USG, 
		/// <summary/>
		MG, 
		/// <summary/>
		UKG,
		/// <summary/>
		Lbs, 
		/// <summary/>
		Oz, 
		/// <summary/>
		AFT, 
		/// <summary/>
		BBL
	}; 

	/// <summary>
	/// Clockwise or Counter clockwise for a gas meter
	/// </summary>
	public enum MeterDirection
	{
		/// <summary>
		/// Counter clockwise
		/// </summary>
		CounterClockwise = 0, 
		/// <summary>
		/// Clockwise
		/// </summary>
		Clockwise = 1
	}; 

	/// <summary>
	/// An enumeration representing the size and type of technology the gas meter has
	/// </summary>
	public enum MeterSizeAndType
	{
		/// <summary>
		/// Size and type of technology hasn't been set
		/// </summary>
		NotSet = 0x00,
		/// <summary>
		/// LP
		/// </summary>
		LP = 0x01,
		/// <summary>
		/// SM20
		/// </summary>
		SM20 = 0x02,
		/// <summary>
		/// Disc Model 25
		/// </summary>
		DiscModel25 = 0x03,
		/// <summary>
		/// Disc Model 35
		/// </summary>
		DiscModel35 = 0x04,
		/// <summary>
		/// DiscModel40
		/// </summary>
		DiscModel40 = 0x05,
		/// <summary>
		/// DISC MODEL 55
		/// </summary>
		DiscModel55 = 0x06,
		/// <summary>
		/// DISC MODEL 70
		/// </summary>
		DiscModel70 = 0x07,
		/// <summary>
		/// DISC MODEL 120
		/// </summary>
		DiscModel120 = 0x08,
		/// <summary>
		/// DISC MODEL 170
		/// </summary>
		DiscModel170 = 0x09,
		/// <summary>
		/// TSM 160
		/// </summary>
		TSM160 = 0x0A,
		/// <summary>
		/// TSM 200
		/// </summary>
		TSM200 = 0x0B, 
		/// <summary>
		/// TSM 450
		/// </summary>
		TSM450 = 0x0C,
		/// <summary>
		/// TSM 1000
		/// </summary>
		TSM1000 = 0x0D,
		/// <summary>
		/// TSM 2000
		/// </summary>
		TSM2000 = 0x0E, 
		/// <summary>
		/// TSM 3500
		/// </summary>
		TSM3500 = 0x0F,
		/// <summary>
		/// TSM 5500
		/// </summary>
		TSM5500 = 0x10,
		/// <summary>
		/// TSM 6200
		/// </summary>
		TSM6200 = 0x11,
		/// <summary>
		/// TSM 6600
		/// </summary>
		TSM6600 = 0x12,
		/// <summary>
		/// TSM 10000
		/// </summary>
		TSM10000 = 0x13,
		/// <summary>
		/// Turbo II size 2 inch meter
		/// </summary>
		TurboII2Inch = 0x14,
		/// <summary>
		/// Turbo II size 3 inch meter
		/// </summary>
		TurboII3Inch = 0x15, 
		/// <summary>
		/// Turbo II size 4 inch meter
		/// </summary>
		TurboII4Inch = 0x16,
		/// <summary>
		/// Turbo II size 6 inch meter
		/// </summary>
		TurboII6Inch = 0x17,
		/// <summary>
		/// Turbo II size 8 inch meter
		/// </summary>
		TurboII8Inch = 0x18,
		/// <summary>
		/// Turbo II size 10 inch meter
		/// </summary>
		TurboII10Inch = 0x19,
		/// <summary>
		/// Turbo II size 12 inch meter
		/// </summary>
		TurboII12Inch = 0x1A, 
		/// <summary>
		/// E Series mag meter; 5/8 inch
		/// </summary>
		FiveEighthInchESeries = 0x1B, 
		/// <summary>
		/// ESeries mag meter; 3/4 inch
		/// </summary>
		ThreeForthsInchESeries = 0x1C, 
		/// <summary>
		/// ESeries mag Meter; 1 inch
		/// </summary>
		OneInchESeries = 0x1D,
		/// <summary>
		/// ESeries mag meter; 1 1/2 inch
		/// </summary>
		OneAndOneHalfInchSeries = 0x1E,
		/// <summary>
		///  ESeries, 2 inch
		/// </summary>
		TwoInchSeries = 0x1F, 
		/// <summary>
		/// Compound Meter High Flow Rate - 2 Inch
		/// </summary>
		TwoInchCompoundHigh = 0x20,
		/// <summary>
		/// Compound Meter Low Flow Rate - 2 Inch
		/// </summary>
		TwoInchCompoundLow = 0x21,
		/// <summary>
		/// Compound Meter High Flow Rate - 3 Inch
		/// </summary>
		ThreeInchCompoundHigh = 0x22,
		/// <summary>
		/// Compound Meter Low Flow Rate - 3 Inch
		/// </summary>
		ThreeInchCompoundLow = 0x23, 
		/// <summary>
		/// Compound Meter High Flow Rate - 4 Inch
		/// </summary>
		FourInchCompoundHigh = 0x24,
		/// <summary>
		/// Compound Meter Low Flow Rate - 4 Inch
		/// </summary>
		FourInchCompoundLow = 0x25,
		/// <summary>
		/// Compound Meter High Flow Rate - 6 Inch
		/// </summary>
		SixInchCompoundHigh = 0x26, 
		/// <summary>
		/// Compound Meter Low Flow Rate - 6 Inch
		/// </summary>
		SixInchCompoundLow = 0x27,
	}; 

	/// <summary>
	/// An enumeration representing the current operating modes of an endpoint CE or ME
	/// </summary>
	public enum OperatingMode
	{
		/// <summary>
		/// The endpoint will not transmit or wake up 
		/// </summary>
		SleepMode = 0, 
		/// <summary>
		/// The endpoint only transmits when it detects water consumption
		/// </summary>
		WakeOnComsumption = 1,
		/// <summary>
		/// The endpoint transmits according to its mobile radio settings
		/// </summary>
		MobileMode = 2, 
		/// <summary>
		/// The endpoint transmits according to its fixed radio settings
		/// </summary>
		FixedMode = 3, 
		/// <summary>
		/// The endpoint is in discovery
		/// </summary>
		DiscoveryMode = 4,
		/// <summary>
		/// The endpoint is in a test mode
		/// </summary>
		TestMode = 5, 
		/// <summary>
		/// Error
		/// </summary>
		ErrorMode = 6,
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown = 255
	}; 

	/// <summary>
	/// An enumerated representaion of the R900 Preamble type. Long and short are for
	///wakeup and beacon preambles.
	/// </summary>
	public enum PreambleType
	{
		/// <summary>
		/// Wake up/beacon message is 50 bytes long
		/// </summary>
		Short = 0, 
		/// <summary>
		///  Wake up/beacon message is 255 bytes long
		/// </summary>
		Long = 1
	};

	/// <summary>
	/// An enumeration representing the current operating mode of the repeater
	/// </summary>
	public enum RepeaterOperationalMode
	{
		/// <summary>
		/// Endpoint is sleeping
		/// </summary>
		SleepMode = 0, 
		/// <summary>
		/// Endpoint is operating in CE to CE mobile mode
		/// </summary>
		CEtoCEMobileMode = 1, 
		/// <summary>
		/// Endpoint is operating in ME to ME mobile mode
		/// </summary>
		MEtoMEMobileMode = 2, 
		/// <summary>
		/// Endpoint is operating in SE to SE, fixed
		/// </summary>
		SEtoSEFixedMode = 3,
		/// <summary>
		/// Endpoint is operating in CE to SE, fixed
		/// </summary>
		CEtoSEFixedMode = 4, 
		/// <summary>
		/// Endpoint is in discovery
		/// </summary>
		DiscoveryMode = 5, 
		/// <summary>
		/// Endpoint is in a test mode
		/// </summary>
		TestMode = 6, 
		/// <summary>
		/// Endpoint is in error mode
		/// </summary>
		ErrorMode = 7
	};

	/// <summary>
	/// The type of response that comes back from some of the set API's 
	/// </summary>
	public enum SetResponse
	{
		/// <summary>
		/// Error in the response packet
		/// </summary>
		Unknown = int.MinValue,
		/// <summary>
		/// Operation was successful
		/// </summary>
		Ok = 0,
		/// <summary>
		/// response packet had a checksum errorest in the response packet
		/// </summary>
		ChecksumError = 0xFE,
		/// <summary>
		/// Command failed because the command sent was incorrect 
		/// </summary>
		CommandFailed = 0xFF,
	};

	/// <summary>
	/// An enumerated type which indicates the transmit mode of the endpoint
	/// </summary>
	public enum TransmitMode
	{
		/// <summary>
		/// Narrowband
		/// </summary>
		Narrowband = 0, 
		/// <summary>
		/// FHSS
		/// </summary>
		FHSS = 1, 
		/// <summary>
		/// Mode3
		/// </summary>
		Mode3 = 2, 
		/// <summary>
		/// Mode4
		/// </summary>
		Mode4 = 3
	};

	/// <summary>
	/// ADE or ELCD
	/// </summary>
	public enum Unit
	{
		/// <summary>
		/// ADE
		/// </summary>
		First,
		/// <summary>
		/// ELCD
		/// </summary>
		Second
	};

	/// <summary>
	/// An enumeration representing a meter's unit of measure
	/// </summary>
	public enum UnitOfMeasure
	{
		/// <summary>
		/// Cubic Meters
		/// </summary>
		CubicMeters = 0,
		/// <summary>
		///  Cubic Feet
		/// </summary>
		CubicFeet = 1,
		/// <summary>
		/// Gallons
		/// </summary>
		Gallon = 2,
		/// <summary>
		/// Imperial Gallons
		/// </summary>
		ImperialGallons = 3,
		/// <summary>
		/// Liters
		/// </summary>
		Liters = 4
	}
}
