/*
 * Reads and writes fixed-width little-endian unsigned integers and packed-decimal numbers, one
 * byte at a time. Every read goes through ReadBytes, which throws EndOfStreamException as soon as
 * the stream runs out; no partial value is returned, but the bytes already taken stay consumed.
 * ReadLittleEndian and the BCD reader both walk the bytes from last to first, because the last
 * byte holds the most significant part. The writers emit the lowest byte or digit pair first,
 * mirroring the readers.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Reads and writes little-endian integers and BCD numbers on a stream. A BCD number keeps two
    /// decimal digits a byte, the more significant digit in the high nibble, and its least
    /// significant byte first; an odd digit count takes a whole byte for the last digit.
    /// </summary>
    public static class StreamExtensions
    {
        public static ushort ReadLittleEndianUInt16(this Stream stream)
        {
            return (ushort)ReadLittleEndian(stream, 2);
        }

        public static uint ReadLittleEndianUInt24(this Stream stream)
        {
            return (uint)ReadLittleEndian(stream, 3);
        }

        public static uint ReadLittleEndianUInt32(this Stream stream)
        {
            return (uint)ReadLittleEndian(stream, 4);
        }

        public static ulong ReadLittleEndianUInt64(this Stream stream)
        {
            return ReadLittleEndian(stream, 8);
        }

        public static uint ReadLittleEndianBCDUInt32(this Stream stream, int digits)
        {
            // The cast keeps only the low 32 bits, so a 10-digit value above 4294967295 wraps.
            return (uint)ReadLittleEndianBCDUInt64(stream, digits);
        }

        public static ulong ReadLittleEndianBCDUInt64(this Stream stream, int digits)
        {
            // Two digits a byte, rounded up: 9 digits read 5 bytes, and 0 digits read none and
            // return 0.
            var bytes = ReadBytes(stream, (digits + 1) / 2);
            ulong value = 0;
            for (int index = bytes.Length - 1; index >= 0; index--)
            {
                // Each byte adds two digits below those already read: bytes 89 67 45 23 01 give 1,
                // 123, 12345, 1234567, then 123456789.
                value = (value * 100) + (ulong)((bytes[index] >> 4) * 10) + (ulong)(bytes[index] & 0x0F);
            }

            return value;
        }

        /// <summary>
        /// The serial number is the decimal text of the BCD value, so UInt64.Parse turns it back.
        /// </summary>
        public static string ReadLittleEndianBCDSerialNumber(this Stream stream, int digits)
        {
            // Leading zero digits are lost, so a BCD value of 0012 becomes "12".
            return ReadLittleEndianBCDUInt64(stream, digits).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void WriteLittleEndian(this Stream stream, ushort value)
        {
            WriteLittleEndian(stream, value, 2);
        }

        public static void WriteLittleEndian(this Stream stream, uint value)
        {
            WriteLittleEndian(stream, value, 4);
        }

        public static void WriteLittleEndian(this Stream stream, ulong value)
        {
            WriteLittleEndian(stream, value, 8);
        }

        public static void WriteLittleEndianUInt24(this Stream stream, uint value)
        {
            WriteLittleEndian(stream, value, 3);
        }

        public static void WriteLittleEndianBCD(this Stream stream, ulong value, int digits)
        {
            // Writes (digits + 1) / 2 bytes and drops any digits beyond that; with an odd count,
            // the last byte's high nibble takes the next digit, which is 0 when the value fits.
            // For example, 123456789 with 9 digits writes 89 67 45 23 01.
            for (int index = 0; index < (digits + 1) / 2; index++)
            {
                var units = value % 10;
                value /= 10;
                var tens = value % 10;
                value /= 10;
                stream.WriteByte((byte)((tens << 4) | units));
            }
        }

        public static void AddPadding(this Stream stream, byte value, int count)
        {
            for (int index = 0; index < count; index++)
            {
                stream.WriteByte(value);
            }
        }

        public static bool NotAtEnd(this Stream stream)
        {
            // Reading Length needs a seekable stream.
            return stream.Position < stream.Length;
        }

        private static ulong ReadLittleEndian(Stream stream, int size)
        {
            var bytes = ReadBytes(stream, size);
            ulong value = 0;
            for (int index = size - 1; index >= 0; index--)
            {
                // Shifting left before adding each earlier byte puts the first byte lowest, so 00
                // 80 reads as 0x8000.
                value = (value << 8) | bytes[index];
            }

            return value;
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (int index = 0; index < count; index++)
            {
                int data = stream.ReadByte();
                if (data == -1)
                {
                    throw new EndOfStreamException();
                }

                bytes[index] = (byte)data;
            }

            return bytes;
        }

        private static void WriteLittleEndian(Stream stream, ulong value, int size)
        {
            for (int index = 0; index < size; index++)
            {
                // Only size bytes are written and higher bytes of value are dropped:
                // WriteLittleEndianUInt24 of 0x01000000 writes 00 00 00.
                stream.WriteByte((byte)(value >> (8 * index)));
            }
        }
    }
}
