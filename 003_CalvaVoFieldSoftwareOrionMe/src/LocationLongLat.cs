/*
 * Holds a latitude/longitude pair and converts it to and from the endpoint's packed decimal form.
 * In that form each coordinate is six bytes of 4-bit codes: 0-9 for digits, 0xD for '.' and 0xF
 * for '-'. SetValues reads latitude and then longitude from a stream, turns each nibble into a
 * character with GetNextChar and parses the two 12-character strings. GetByteArrayForDeviceSetting
 * does the reverse through BCDByte. Six 0xAA bytes mean the coordinate is not set.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class LocationLongLat
    {
        const int SizeOfCoordinate = 6;
        const byte negative = 0x0F; // 1111 for negative sign
        const byte decimalPoint = 0x0D; // 1101 for decimal

        private double longitude;

        private double latitude;

        /// <summary>
        /// Starts true in every constructor; only an exception inside SetValues clears it.
        /// </summary>
        private bool valid;

        private bool isSet;


        public LocationLongLat(double longitude, double latitude)
        {
            this.Longitude = longitude;
            this.Latitude = latitude;
            this.valid = true;
        }

        public LocationLongLat()
            :this(0,0)
        {}

        public LocationLongLat(Stream responseStream)
        {
            valid = true;
            // Because valid is set first, a stream that decodes cleanly leaves the object valid,
            // and a decode failure marks it invalid without throwing.
            SetValues(responseStream);
        }

        public bool SetValues(Stream responseStream)
        {
            byte[] longBuffer = new byte[SizeOfCoordinate];
            byte[] latBuffer = new byte[SizeOfCoordinate];

            try
            {
                for (int index = 0; index < SizeOfCoordinate; ++index)
                {
                    // Latitude comes first on the wire, then longitude;
                    // GetByteArrayForDeviceSetting writes them in the same order.
                    latBuffer[index] = (byte)responseStream.ReadByte();
                }

                for (int index = 0; index < SizeOfCoordinate; ++index)
                {
                    longBuffer[index] = (byte)responseStream.ReadByte();
                }

                StringBuilder longStringBuffer = new StringBuilder();
                StringBuilder latStringBuffer = new StringBuilder();

                //if either one is set, they both should be set
                if (checkForSet(latBuffer) && checkForSet(longBuffer))
                {
                    byte nextChar = 0;

                    for (int index = 0; index < SizeOfCoordinate; ++index)
                    {
                        //extract the character from the high nibble
                        nextChar = (byte)((latBuffer[index] & 0xf0) >> 4); // & 1111 0000
                        // The high nibble comes first: byte 0x5D gives '5' and then '.'. For
                        // example, 04 5D 12 34 50 00 reads as "045.12345000", which parses to
                        // 45.12345.
                        latStringBuffer.Append(GetNextChar(nextChar));
                        //extract the character from the low nibble
                        nextChar = (byte)(latBuffer[index] & 0x0f); // & 0000 1111
                        latStringBuffer.Append(GetNextChar(nextChar));

                        //extract the character from the high nibble
                        nextChar = (byte)((longBuffer[index] & 0xf0) >> 4); // & 1111 0000
                        longStringBuffer.Append(GetNextChar(nextChar));
                        //extract the character from the low nibble
                        nextChar = (byte)(longBuffer[index] & 0x0f); // & 0000 1111
                        longStringBuffer.Append(GetNextChar(nextChar));

                    }

                    // The decimal point on the wire is always '.', whatever the current culture.
                    longitude = double.Parse(longStringBuffer.ToString(), CultureInfo.InvariantCulture);
                    // These assignments skip the property setters, so the latitude limits in the
                    // setter do not apply to decoded values.
                    latitude = double.Parse(latStringBuffer.ToString(), CultureInfo.InvariantCulture);

                    this.isSet = true;
                }
                else
                {
                    this.isSet = false;
                }
            }
            catch (Exception)
            {
                // A nibble of 0xA, 0xB, 0xC or 0xE, or text that double.Parse rejects, ends up
                // here. isSet keeps its earlier value, and a longitude parsed before a failing
                // latitude stays stored.
                this.valid = false;
                //swallow it.
            }


            // Returns true in every case; IsValid and IsSet carry the outcome.
            return true;
        }


        /// <summary>
        /// Returns false only when all six bytes are 0xAA; any other byte, even just one, counts as
        /// set.
        /// </summary>
        private bool checkForSet(byte[] buffer)
        {
            bool allUnset = true;

            for (int index = 0; index < SizeOfCoordinate; ++index)
            {
                allUnset = (allUnset && buffer[index] == 0xAA);
            }

            return !allUnset;
        }

        private char GetNextChar(byte b)
        {
            // '-' is tested first because 0xF also contains every bit of 0xD and would otherwise
            // read as '.'.
            if ((b & negative) == negative)
            {
                return '-';
            }
            else if ((b & decimalPoint) == decimalPoint)
            {
                return '.';
            }
            else if ((b & 0x0f) <= 9)
            {
                return (char)(b + 0x30);
            }
            throw new ApplicationException("Invalid value");
        }

        public double Longitude
        {
            get
            {
                return longitude;
            }
            set
            {
                if (value > 180 || value < -180)
                {
                    longitude = 180;
                }
                else
                {
                    longitude = value;
                }
            }
        }

        public double Latitude
        {
            get
            {
                return latitude;
            }
            set
            {
                // Latitude is clamped to the range -90 to 90; for example, 95 is stored as 90.
                if (value > 90)
                {
                    latitude = 90;
                }
                else if (value < -90)
                {
                    latitude = -90;
                }
                else
                {
                    latitude = value;
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return valid;
            }
        }

        public bool IsSet
        {
            get { return isSet; }
        }

        public byte[] GetByteArrayForDeviceSetting()
        {
            // The buffer holds 24 bytes. When the location is set, bytes 0-5 hold latitude, 6-11
            // hold longitude and 12-23 stay zero; otherwise every byte is 0xAA, which SetValues
            // reads back as not set.
            byte[] buffer = new byte[SizeOfCoordinate * 4];

            if (!IsValid || !IsSet  )
            {
                for (int index = 0; index < buffer.Length;index++)
                {
                    buffer[index] = 0xAA;
                }
            }
            else
            {
                int count = 0;
                int strIndex = 0;

                // Ten decimals make every coordinate at least 12 characters long, with a '.' point.
                string latString = latitude.ToString("0.0000000000", CultureInfo.InvariantCulture);
                // Only the first 12 characters are used, so extra digits are cut off, not rounded.
                // For example, longitude -123.5 gives "-123.5000000" and the bytes F1 23 D5 00 00
                // 00.
                string longString = longitude.ToString("0.0000000000", CultureInfo.InvariantCulture);

                // C# evaluates arguments left to right, so the first strIndex++ supplies the high
                // nibble and the second the low one.
                for (; count < SizeOfCoordinate; ++count)
                {
                    // Each byte takes two of the first 12 characters. For example, -12.3456789
                    // gives "-12.34567890", so bytes F1 2D 34 56 78 90.
                    this.BCDByte(ref buffer[count], latString[strIndex++], latString[strIndex++]);
                }

                // count continues from 6, so longitude fills bytes 6-11 while reading its own
                // string from the start.
                strIndex = 0;
                for (; count < SizeOfCoordinate * 2; ++count)
                {
                    this.BCDByte(ref buffer[count], longString[strIndex++], longString[strIndex++]);
                }
            }

            return buffer;
        }
		
		/// <summary>
		/// The high character replaces b and the low character is added to it, so for '-', '.' or
		/// digit pairs the previous value of b does not matter.
		/// </summary>
		private void BCDByte(ref byte b, char highNibble, char lowNibble)
        {
            //format high nibble
            if (highNibble == '-')
            {
                b = 0xF0;
            }
            else if (highNibble == '.')
            {
                b = 0xD0;
            }
            else if (highNibble <= '9' && highNibble >= '0')
            {
                b = (byte)((highNibble - 0x30) << 4);
            }

            //format low nibble
            if (lowNibble == '-')
            {
                b = (byte)(b + negative);
            }
            else if (lowNibble == '.')
            {
                b = (byte)(b + decimalPoint);
            }
            else if (lowNibble <= '9' && lowNibble >= '0')
            {
                b = (byte)(b + (lowNibble - 0x30));
            }
        }
    }
}
