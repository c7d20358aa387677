using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
	/// <summary>
	/// Container for a single C&amp;E profile frame
	/// </summary>
	public class CeProfileFrame
	{
		/// <summary>
		/// Constructs an instance of a single C&amp;E profile frame
		/// </summary>
		public CeProfileFrame()
		{
			// Starts as an empty list, so a frame with a valid CRC reports Length 0 until reads
			// are added.
			Reads = new List<OrionProfileRead>();
		}
		/// <summary>
		/// Indicates if the CRC was valid or not.
		/// </summary>
		public bool CRC { get; set; }

		/// <summary>
		/// Reading number of the first reading in the profile
		/// </summary>
		public ushort StartReadingnumber { get; set; }

		/// <summary>
		/// The estimated length of the profile
		/// </summary>
		public int Length
		{
			// With a valid CRC the length is the actual read count (0 if Reads is null); otherwise
			// it is the stored estimate.
			get
			{
				if (CRC)
				{
					if (Reads != null)
						return Reads.Count();

					return 0;
				}
				else
					return EstimatedLength;
			}
			set 
			{
				// Writes are dropped while CRC is true, so set Length before marking the CRC
				// valid.
				if (!CRC)
					EstimatedLength = value;
			}
		}

		/// <summary>
		/// The profile data
		/// </summary>
		public IEnumerable<OrionProfileRead> Reads { get; set; }

		/// <summary>
		/// The frame number of the profile which is really the block number in the UI.
		/// </summary>
		public int FrameNumber { get; set; }

		/// <summary>
		/// The estimate length of the profile.
		/// </summary>
		public int EstimatedLength { get; set; }
	}

	/// <summary>
	/// Provides IR communcations to an endpoint regarding Transmit Fixed configuration
	/// </summary>
	public class FixedConfiguration
	{
		/// <summary>
		/// Initializes an instance of the Fixed configuration communcations setup with a given port
		/// </summary>
		public FixedConfiguration()
		{
		}
		/// <summary>
		/// Initializes an instance of the Fixed configuration communcations setup with a given port
		/// </summary>
		public FixedConfiguration(Stream data, bool isGen2)
		{
			// Base layout is 4 bytes: little-endian TimeSlot, then Interval, then PowerLevel.
			TimeSlot = data.ReadLittleEndianUInt16();
			Interval = (byte)data.ReadByte();
			PowerLevel = (byte)data.ReadByte();
			// The assignment both records the generation and picks the layout; Gen2 adds 3 bytes
			// (2-byte mask, 1-byte offset), making 7.
			if (IsGen2 = isGen2)
			{
				EmergencyMask = data.ReadLittleEndianUInt16();
				EmergencyOffset = (byte)data.ReadByte();
			}
		}
		/// <summary>
		/// Copy constructor for FixedConfiguration
		/// </summary>
		/// <param name="other"></param>
		public FixedConfiguration(FixedConfiguration other)
		{
			TimeSlot = other.TimeSlot;
			Interval = other.Interval;
			PowerLevel = other.PowerLevel;
			IsGen2 = other.IsGen2;
			EmergencyMask = other.EmergencyMask;
			EmergencyOffset = other.EmergencyOffset;
		}

		/// <summary>
		/// Time slot in seconds from the top of the hour the ME transmits.  0-3599
		/// </summary>
		public ushort TimeSlot { get; set; }
		/// <summary>
		/// How often to send in 15 second intervals
		/// </summary>
		public byte Interval { get; set; }
		/// <summary>
		/// Bit field of the power leven to transmit at
		/// </summary>
		public byte PowerLevel { get; set; }
		/// <summary>
		///  (Gen2 Only) Bit field for emergency transmission
		/// </summary>
		public ushort EmergencyMask { get; set; }
		/// <summary>
		/// (Gen2 Only) How often emergency packet is transmitted in 15 second intervals
		/// </summary>
		public byte EmergencyOffset { get; set; }

		/// <summary>
		/// Indicates the fixed configuration contains values for Gen2 devices
		/// </summary>
		public bool IsGen2 { get; private set; }

		/// <summary>
		/// Writes the contents of the object to a stream
		/// </summary>
		/// <param name="data">Stream to write to.  Will not send a null packet which will be whatever the current value of the endpoints was.</param>
		public void WriteTo(Stream data)
		{
			// Field order matches the reading constructor, so a configuration read from a stream
			// writes back in the same layout.
			data.WriteLittleEndian(TimeSlot);
			data.WriteByte(Interval);
			data.WriteByte(PowerLevel);
			if (IsGen2)
			{
				data.WriteLittleEndian(EmergencyMask);
				data.WriteByte(EmergencyOffset);
			}
		}

		/// <summary>
		/// Formats the data as hexadecimal for serial numbers.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Gives hyphen-separated hex of the wire bytes, e.g. TimeSlot 0x0102, Interval 4,
			// PowerLevel 1 gives "02-01-04-01".
			MemoryStream memoryStream = new MemoryStream();
			this.WriteTo(memoryStream);
			return BitConverter.ToString(memoryStream.ToArray());
		}

	}

	/// <summary>
	/// Provides IR communications to an endpoint regarding its firmware version
	/// </summary>
	public class FirmwareVersion
	{
		/// <summary>
		/// Initializes an instance of the Firmware version communcations setup with a given port
		/// </summary>
		public FirmwareVersion() { }

		/// <summary>
		/// Initializes a version using data from an Com response.
		/// </summary>
		/// <param name="data">Data containing the version component.</param>
		public FirmwareVersion(Stream data)
		{
			// Three bytes in order: major, minor, type. The type byte is cast without checking it
			// against FirmwareType.
			Major = (byte)data.ReadByte();
			Minor = (byte)data.ReadByte();
			Type = (FirmwareType)data.ReadByte();

		}

		/// <summary>
		/// Firmware Major Version.
		/// </summary>
		public byte Major { get; set; }
		/// <summary>
		/// Firmware Minor Version.
		/// </summary>
		public byte Minor { get; set; }
		/// <summary>
		/// Firmware Version: 0 = SE, 1 = CE, 2 = MBUS, 3 = Repeater, 255 = SE Test
		/// </summary>
		public FirmwareType Type { get; set; }

	}

	/// <summary>
	/// Orion interval history, which is 24 monthly readings
	/// </summary>
	public class IntervalHistoryBlock
	{
		/// <summary>
		/// Initializes an instance of an interval history block
		/// </summary>
		/// <param name="stream">Source data for populating the history</param>
		/// <param name="blockNumber">Block number of the interval history</param>
		public IntervalHistoryBlock(Stream stream, ushort blockNumber)
		{
			BlockNumber = blockNumber;

			Reads = new List<OrionProfileRead>();

			// Expects 8 bytes for the first entry plus 3 bytes for each of the other 23, which is
			// 77 bytes in total.
			for (var i = 0; i < 24; i++)
			{
				OrionProfileRead read = new OrionProfileRead();
				uint statusMask;
				if (i == 0)
				{
					//Start Date
					read.ReadingDate = new DateTime(2000, 01, 01, 0, 0, 0, DateTimeKind.Utc)
						.AddSeconds(stream.ReadLittleEndianUInt32());

					// The low 28 bits hold the full starting reading and the top 4 bits hold the
					// status flags.
					uint startReadAndStatusMask = stream.ReadLittleEndianUInt32();
					// Only the first entry gets a FullReading here; the later entries hold just 20
					// bits until FormatFullReadings runs.
					read.FullReading = read.RawReading = startReadAndStatusMask & 0X0FFFFFFF;
					statusMask = startReadAndStatusMask >> 28;
				}
				else
				{
					// Example: 0xA12345 gives raw reading 0x12345 and status 0xA, which is
					// DeviceError plus ReverseFlow.
					uint reading = stream.ReadLittleEndianUInt24();

					read.RawReading = reading & 0x0FFFFF;
					statusMask = reading >> 20;
				}
				read.Programming = (statusMask & 1) == 1;
				read.DeviceError = (statusMask & 2) == 2;
				read.Tamper = (statusMask & 4) == 4;
				read.ReverseFlow = (statusMask & 8) == 8;

				Reads.Add(read);
			}
		}

		/// <summary>
		/// Takes the partial reading and modifies it to do a full reading.
		/// </summary>
		/// <param name="extendedStatus">The extended status data for scaling calculation if any</param>
		/// <param name="interval">The Profile Interval to use</param>
		public void FormatFullReadings(Status extendedStatus, byte interval)
		{
			if (extendedStatus == null)
			{
				throw new ArgumentNullException("extendedStatus");
			}
			if (extendedStatus.IsMobileStatus)
			{
				// Only non-mobile extended status carries the rollover used below.
				throw new ArgumentException("extendedStatus");
			}
			// Add upper bits from the previous full reading to the 20 bit profile reading to reassemble the full reading
			uint lastFullReading = 0;
			DateTime? time = null;
			for (int i = 0; i < Reads.Count; i++)
			{
				OrionProfileRead read = Reads[i];
				if (i == 0)
				{
					// The first read already holds the full reading and anchors the chain; each
					// later read is rebuilt from the one before it, so order matters.
					lastFullReading = read.RawReading;
					time = read.ReadingDate;	// load first time value of packet
				}
				else
				{
					// Each later read takes its upper bits from the previous full reading.
					uint fullread = (uint)CalculateFullReading((int)lastFullReading,
						(int)read.RawReading,
						(int)extendedStatus.EstimatedRollover,
						interval);

					read.Consumtion = CalculateConsumption(lastFullReading, fullread, read.ReverseFlow,
						extendedStatus.EstimatedRollover - 1);
					lastFullReading = fullread;
					// Each read is stamped at the previous read's time plus interval seconds.
					time = time.Value.AddSeconds(interval);
				}
				read.FullReading = lastFullReading;
				read.ReadingDate = time;
			}
		}

		/// <summary>
		/// Takes into account roll overs when calculating consumption
		/// </summary>
		/// <param name="previousFullReading"></param>
		/// <param name="nextFullReading"></param>
		/// <param name="reverseFlow"></param>
		/// <param name="maxReadingValue"></param>
		/// <returns></returns>
		private int CalculateConsumption(uint previousFullReading, uint nextFullReading, bool reverseFlow, uint maxReadingValue)
		{
			if (reverseFlow)
			{
				// Under reverse flow a drop gives a negative value: 90 - 100 wraps as uint and
				// casts back to -10.
				if (nextFullReading <= previousFullReading)
				{
					return (int)(nextFullReading - previousFullReading);
				}
				return (int)(maxReadingValue - previousFullReading + nextFullReading); // we subtracted 1 earlier to get the max reading.
			}

			// Forward wrap example: with rollover 1000000 (max 999999), a change from 999990 to 5
			// gives 999999 - 999990 + 5 = 14.
			if (nextFullReading < previousFullReading)
			{
				return (int)(maxReadingValue - previousFullReading + nextFullReading); // we subtracted 1 earlier to get the max reading.
			}
			return (int)(nextFullReading - previousFullReading);
		}

		/// <summary>
		/// Calculates the full reading form a partial reading
		/// </summary>
		/// <param name="previousFullReading"></param>
		/// <param name="partialRead"></param>
		/// <param name="rollover"></param>
		/// <param name="interval"></param>
		/// <returns></returns>
		private int CalculateFullReading(int previousFullReading, int partialRead, int rollover, int interval)
		{
			int result = -1;

			// Mask 0x0FF00000 keeps bits 20 to 27 of the previous 28-bit reading.
			result = previousFullReading & 0x0FF00000; //bring in the upper bits from the previous reading

			result |= partialRead & 0x0FFFFF; //add in the 20 lower bits from the register.

			// A jump larger than 1800 × interval (108000 at interval 60) is taken as a wrap of the
			// 20-bit register, not as real flow.
			if (result - previousFullReading > 1800 * interval)
			{
				result -= 1048576;

				if (result < 0)
				{
					// A rollover of 0 means none, so only the low 20 bits survive an underflow.
					int roll = rollover == 0 ? 0 : rollover - 1;
					result = (roll & 0x07F00000) | (result & 0x0FFFFF);
				}
			}
			else if (previousFullReading - result > 1800 * interval)
			{

				// Example: previous 0x3FFFF0 and partial 0x10 give 0x300010, a drop of 1048544;
				// adding 2^20 yields 0x400010.
				result += 1048576; // 2^20

				// Passing the rollover wraps the reading back to its low 20 bits.
				if (rollover > 0 && result >= rollover)
				{
					result = result & 0x0FFFFF;
				}
			}
			return result;
		}

		/// <summary>
		/// Block number for the interval history
		/// </summary>
		public ushort BlockNumber { get; private set; }

		/// <summary>
		/// Interval history collection
		/// </summary>
		public IList<OrionProfileRead> Reads { get; private set; }

	}
}
