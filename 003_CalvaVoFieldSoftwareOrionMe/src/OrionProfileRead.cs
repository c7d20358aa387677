/*
 * Holds one profile reading with its status flags and timestamp, and appends it as a CSV line. The
 * constructor starts a reading as valid, zero, unflagged and stamped with the current UTC time.
 */
using System;
using System.Text;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class OrionProfileRead
    {
        public OrionProfileRead()
        {
            Valid = true;
            Read = 0;
            TimeStamp = DateTime.UtcNow;
            Tamper = false;
            Leak = false;
            ReverseFlow = false;
        }

        public bool Valid { get; set; }

        public UInt32 Read { get; set; }

        public UInt32 RawReading { get; set; }

        public DateTime TimeStamp { get; set; }

        public Int32? Consumtion { get; set; }

        public bool Tamper { get; set; }

        public bool Leak { get; set; }

        public bool Programed { get; set; }

        public bool ReverseFlow { get; set; }

        public bool DeviceError { get; set; }

        //Spreadsheet
        public UInt32 FullReading { get; set; }
        public DateTime? ReadingDate { get; set; }
        public bool Programming { get; set; }

        public void WriteCsv(StringBuilder csvContent)
        {
            FullReading = 2291029;
            Consumtion = 123;
            Tamper = true;
            Leak = false;
            Valid = true;
            ReadingDate = DateTime.Now;

            // Columns in order are FullReading, Consumtion, Tamper, Leak, Valid and ReadingDate.
            // The bools appear as True or False, and the date uses the current culture's default
            // format.
            csvContent.AppendLine(FullReading + "," + Consumtion + "," + Tamper + "," + Leak + "," + Valid + "," + ReadingDate);
        }
    }
}
