/*
 * Holds a raw endpoint status byte array and chooses the subclass that decodes it. Parse picks the
 * class from the array's length and an endpoint-type field: 1 and 7 bytes map to the Ce classes, 2
 * or 3 bytes go through the mobile creator table, and 10 bytes go through the extended table.
 * Subclasses read fields in their constructors and override Format to pack edited properties back
 * into the same array. WriteTo and ToArray call Format before emitting the bytes.
 */
using System;
using System.Linq;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class Status
    {
        #region Fields

        /// <summary>
        /// Factories keyed by endpoint type, filled once by the static constructor: the mobile
        /// table serves 2- and 3-byte data, and the extended table serves 10-byte data.
        /// </summary>
        private static LazyDictionary<EndpointType, Func<byte[], Status>> meMobileStatusCreators;
        private static LazyDictionary<EndpointType, Func<byte[], Status>> meExtendedStatusCreators;

        #endregion

        #region Constructor

        public Status(EndpointType endpointType, byte[] rawData)
        {
            if (rawData == null)
                throw new ArgumentNullException("rawData");

            this.EndpointType = endpointType;
            // The array is kept, not copied, so Format later changes the caller's array in place.
            this.RawData = rawData;
        }

        static Status()
        {
            meMobileStatusCreators = new LazyDictionary<EndpointType, Func<byte[], Status>>();
            // Types without an entry get a factory that builds a plain Status, whose Format writes
            // nothing, so their bytes pass through unchanged.
            meMobileStatusCreators.OnMissing = (endpointType) => (rawData => new Status(endpointType, rawData));
            meMobileStatusCreators.Add(EndpointType.RTR, rawData => new RTRStatus(EndpointType.RTR, rawData));
            meMobileStatusCreators.Add(EndpointType.DualRTR, rawData => new RTRStatus(EndpointType.DualRTR, rawData));
            meMobileStatusCreators.Add(EndpointType.ADE, rawData => new ADEStatus(EndpointType.ADE, rawData));
            meMobileStatusCreators.Add(EndpointType.DualADE, rawData => new ADEStatus(EndpointType.DualADE, rawData));
            meMobileStatusCreators.Add(EndpointType.GasIntegral, rawData => new GasStatus(EndpointType.GasIntegral, rawData));
            meMobileStatusCreators.Add(EndpointType.GasRemote, rawData => new GasStatus(EndpointType.GasRemote, rawData));
            meMobileStatusCreators.Add(EndpointType.DualGasRemote, rawData => new GasStatus(EndpointType.DualGasRemote, rawData));
            meMobileStatusCreators.Add(EndpointType.ELCD, rawData => new ELCDStatus(EndpointType.ELCD, rawData));
            meMobileStatusCreators.Add(EndpointType.DualELCD, rawData => new ELCDStatus(EndpointType.DualELCD, rawData));
            meMobileStatusCreators.Add(EndpointType.MagMeter, rawData => new MagMeterStatus(EndpointType.MagMeter, rawData));
            meMobileStatusCreators.Add(EndpointType.DualMagMeter, rawData => new MagMeterStatus(EndpointType.DualMagMeter, rawData));

            meExtendedStatusCreators = new LazyDictionary<EndpointType, Func<byte[], Status>>();
            meExtendedStatusCreators.OnMissing = (endpointType) => (rawData => new Status(endpointType, rawData));
            meExtendedStatusCreators.Add(EndpointType.RTR, rawData => new RTRExtendedStatus(EndpointType.RTR, rawData));
            meExtendedStatusCreators.Add(EndpointType.DualRTR, rawData => new RTRExtendedStatus(EndpointType.DualRTR, rawData));
            meExtendedStatusCreators.Add(EndpointType.ADE, rawData => new ADEExtendedStatus(EndpointType.ADE, rawData));
            meExtendedStatusCreators.Add(EndpointType.DualADE, rawData => new ADEExtendedStatus(EndpointType.DualADE, rawData));
            meExtendedStatusCreators.Add(EndpointType.GasIntegral, rawData => new GasExtendedStatus(EndpointType.GasIntegral, rawData));
            meExtendedStatusCreators.Add(EndpointType.GasRemote, rawData => new GasExtendedStatus(EndpointType.GasRemote, rawData));
            meExtendedStatusCreators.Add(EndpointType.DualGasRemote, rawData => new GasExtendedStatus(EndpointType.DualGasRemote, rawData));
            meExtendedStatusCreators.Add(EndpointType.ELCD, rawData => new ELCDExtendedStatus(EndpointType.ELCD, rawData));
            meExtendedStatusCreators.Add(EndpointType.DualELCD, rawData => new ELCDExtendedStatus(EndpointType.DualELCD, rawData));
            meExtendedStatusCreators.Add(EndpointType.MagMeter, rawData => new MagMeterExtendedStatus(EndpointType.MagMeter, rawData));
            meExtendedStatusCreators.Add(EndpointType.DualMagMeter, rawData => new MagMeterExtendedStatus(EndpointType.DualMagMeter, rawData));
        }

        #endregion

        #region Members

        public static Status Parse(byte[] rawData)
        {
            if (rawData == null)
                throw new ArgumentNullException("rawData");

            // One-byte data carries the endpoint type in the low three bits of byte 0, so 0x0D
            // gives type 5.
            if (rawData.Length == 1)
                return new CeStatus((EndpointType)(rawData[0] & 0x07), rawData);

            if (rawData.Length == 7)
                return new CeGasStatus((EndpointType)(rawData[0] & 0x07), rawData);

            if (rawData.Length == 2 || rawData.Length == 3 || rawData.Length == 10)
            {
                // For the ME layouts the type sits in the low five bits of byte 1, while bit 7 of
                // that byte is read by subclasses as a flag.
                var endpointType = (EndpointType)rawData.ReadData(1, 0, 5);

                // A 10-byte array whose type field is MagMeter becomes a MagMeterExtendedStatus,
                // while the same type in 3 bytes becomes a MagMeterStatus.
                if (rawData.Length == 2 || rawData.Length == 3)
                    return meMobileStatusCreators[endpointType](rawData);
                else
                    return meExtendedStatusCreators[endpointType](rawData);
            }

            // Lengths other than 1, 2, 3, 7 and 10 are rejected.
            throw new ArgumentException("rawData");
        }

        public byte[] ToArray()
        {
            // WriteTo runs Format first, so the returned copy includes any property changes.
            var stream = new MemoryStream();
            this.WriteTo(stream);

            return stream.ToArray();
        }

        #endregion

        #region Members

        /// <summary>
        /// The ME overrides call base.Format first and then set their own bits. This version leaves
        /// RawData untouched, so a plain Status does not encode Tamper or NoUsage.
        /// </summary>
        protected virtual void Format()
        {
        }

        public void WriteTo(Stream stream)
        {
            this.Format();

            // Writes the whole array, so the output length always equals the length of the array
            // given to the constructor.
            stream.Write(this.RawData, 0, this.RawData.Length);
        }

        #endregion

        #region Properties

        public EndpointType EndpointType { get; protected set; }
        public virtual uint EstimatedRollover { get { return 1000000; } }
        public bool IsDual
        {
            get
            {
                // Relies on every dual type lying in one contiguous enum range from DualRTR to
                // DualMagMeter.
                return (EndpointType >= EndpointType.DualRTR) && (EndpointType <= EndpointType.DualMagMeter);
            }
        }
        public bool IsMobileStatus
        {
            get
            {
                // True for every length Parse accepts except 10, including the 1- and 7-byte Ce
                // forms.
                return this.RawData.Length < 10;
            }
        }
        public bool NoUsage { get; set; }
        protected byte[] RawData { get; private set; }
        public bool Tamper { get; set; }

        #endregion

        #region Overrides

        public override string ToString()
        {
            // Shows the bytes as hyphen-separated hex such as 0A-1F. It does not call Format, so
            // property edits not yet written are not shown.
            return BitConverter.ToString(this.RawData);
        }

        #endregion
    }
}
