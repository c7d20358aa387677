/*
 * Holds five mobile settings and maps them to a six-byte wire form. The stream constructor and
 * WriteTo use the same order: Interval, a 16-bit little-endian MobileScheduleStart, then backup
 * time, interval and power level, so both must change together. ToString renders that byte form as
 * hyphen-separated hex.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
	using System.IO;

	public class MobileConfiguration
	{
		public MobileConfiguration()
		{
		}

		public MobileConfiguration(Stream stream)
		{
			Interval = (byte)stream.ReadByte();
			MobileScheduleStart = stream.ReadLittleEndianUInt16();
			MobileBackupTime = (byte)stream.ReadByte();
			MobileInterval = (byte)stream.ReadByte();
			MobilePowerLevel = (byte)stream.ReadByte();
		}

		public byte Interval { get; set; }

		public byte MobileBackupTime { get; set; }

		public byte MobileInterval { get; set; }

		public byte MobilePowerLevel { get; set; }

		public ushort MobileScheduleStart { get; set; }

		public void WriteTo(Stream stream)
		{
			stream.WriteByte(Interval);
			stream.WriteLittleEndian(MobileScheduleStart);
			stream.WriteByte(MobileBackupTime);
			stream.WriteByte(MobileInterval);
			stream.WriteByte(MobilePowerLevel);
		}

		public override string ToString()
		{
			var stream = new MemoryStream();
			WriteTo(stream);
			return System.BitConverter.ToString(stream.ToArray());
		}
	}
}
