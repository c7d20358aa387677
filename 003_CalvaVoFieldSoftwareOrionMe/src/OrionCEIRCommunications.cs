/*
 * Sends IR commands to an endpoint through a suspended communications layer that this class owns,
 * and decodes the replies into readings, serials, status, radio modes and interval profiles. Each
 * command builds a fresh OrionCeIRRequest with a message type and a number, writes its payload and
 * parses the response stream. Message 0x08 reads and 0x09 writes share one layout: a 16-bit
 * selector, two zero bytes, then a count or data. GetProfileReads drives StartCeProfileDownload,
 * GetProfileCRCCheck and ParseCeProfileFrame, with a retry pass for frames that fail the CRC.
 * Dispose releases and clears the layer that every command relies on.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    using CalvaVo.FieldSoftware.Communications;

    public class OrionCeIRCommunications : IOrionCeIRCommunications, IDisposable
    {
        #region Fields

        /// <summary>
        /// Owned by this instance: Dispose releases it and sets it to null, and every command
        /// builds its request on it.
        /// </summary>
        private ISuspendedCommunications comLayer;

        #endregion

        #region Constructors and Destructors

        public OrionCeIRCommunications(ISuspendedCommunications comLayer)
        {
            this.comLayer = comLayer;
            // The assignment replaces any wake-up sender already set on the layer passed in.
            this.comLayer.WakeupSender = new OrionCeWakeUpSender();
        }

        ~OrionCeIRCommunications()
        {
            // Runs only when Dispose was not called, because Dispose suppresses finalization.
            // Passing false only sets Disposed and leaves comLayer alone.
            this.Dispose(false);
        }

        #endregion

        #region Properties

        protected bool Disposed
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods and Operators

        public OperatingMode GetOperatingMode(EndpointType endpointType, uint serialNumber)
        {
            // The payload is a 16-bit selector written little-endian, two zero bytes, then a byte
            // count. Across this class the number given to OrionCeIRRequest for these reads is two
            // more than the count: 1 gives 3, 2 gives 4, 4 gives 6 and 6 gives 8. StartRadio and
            // StopRadio write to the same selector 0x219.
            var req = new OrionCeIRRequest(this.comLayer, 3) { MessageType = 0x08 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x219);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(1);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            byte data = (byte)responseStream.ReadByte();

            OperatingMode mode = OperatingMode.Unknown;

            // Non-GasIntegral endpoints with serials below 80,000,000 compare whole byte values.
            // This includes every serial that GetSerialNumber offsets into the 70,000,000 range.
            // All other endpoints test bit masks instead. In this branch 0x09 is SleepMode because
            // only 0x08 matches exactly and 0x09 & 1 = 1. A byte such as 0x02 matches no test and
            // stays Unknown.
            if (endpointType != EndpointType.GasIntegral && serialNumber < 80000000)
            {
                if (data == 0x08)
                {
                    mode = OperatingMode.WakeOnComsumption;
                }
                else if (data == 0x0)
                {
                    mode = OperatingMode.MobileMode;
                }
                else if ((data & 0x01) == 1)
                {
                    mode = OperatingMode.SleepMode;
                }
            }
            else
            {
                // Order decides overlapping cases. 0x89 is WakeOnComsumption because 0x89 & 0x88 =
                // 0x88. 0x80 is MobileMode because its low nibble is 0. 0x08 falls through to
                // SleepMode.
                if ((data & 0x88) == 0x88)
                {
                    mode = OperatingMode.WakeOnComsumption;
                }
                else if ((data & 0x0f) == 0)
                {
                    mode = OperatingMode.MobileMode;
                }
                else if ((data & 0x88) == 0x08)
                {
                    mode = OperatingMode.SleepMode;
                }
            }

            return mode;
        }

        /// <summary>
        /// Sends message 0x01 with no payload. The reading is three little-endian bytes, plus a
        /// fourth high byte only for WMM endpoints.
        /// </summary>
        public uint GetReading(EndpointType endpointType)
        {
            var req = new OrionCeIRRequest(this.comLayer, 12) { MessageType = 0x1 };
            var stream = req.GetResponse().GetResponseStream();

            // wake-up adder = 6
            stream.Seek(6, SeekOrigin.Current);

            // Indicated reading (3-4 bytes LSB first)
            uint reading = stream.ReadLittleEndianUInt24();

            if (endpointType == EndpointType.WMM)
            {
                // Example: bytes 10 27 00 then 01 give 0x002710 | 0x01000000 = 0x01002710.
                reading |= (uint)(stream.ReadByte() << 24);
            }

            return reading;
        }

        public byte GetReadingRatioDenominator()
        {
            var req = new OrionCeIRRequest(this.comLayer, 3) { MessageType = 0x08 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x27b);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(1);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            return (byte)responseStream.ReadByte();
        }

        public byte GetReadingRatioNumerator()
        {
            var req = new OrionCeIRRequest(this.comLayer, 3) { MessageType = 0x08 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x27a);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(1);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            return (byte)responseStream.ReadByte();
        }

        public uint GetReadingRollover()
        {
            var req = new OrionCeIRRequest(this.comLayer, 6) { MessageType = 0x08 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x27c);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(4);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            return responseStream.ReadLittleEndianUInt32();
        }

        /// <summary>
        /// Parses the same message 0x01 reply as GetReading, but from offset 2: a 24-bit serial,
        /// then, for every type except WMM, a fourth high byte found four bytes later. GetReading
        /// adds its fourth byte only for WMM.
        /// </summary>
        public uint GetSerialNumber(EndpointType endpointType)
        {
            var req = new OrionCeIRRequest(this.comLayer, 12);
            req.MessageType = 0x01;
            var stream = req.GetResponse().GetResponseStream();

            // wake-up adder = 2
            stream.Seek(2, SeekOrigin.Current);

            uint serialNumber = stream.ReadLittleEndianUInt24();

            if (endpointType != EndpointType.WMM)
            {
                // skip 4 bytes from meter version to hours to next leak
                stream.Seek(4, SeekOrigin.Current);
                serialNumber |= (uint)(stream.ReadByte() << 24);
            }

            ////Gen1 meter serials are 3 bytes; offset them so the serial number has 8 digits

            if (serialNumber < 10000000)
            {
                // Example: a 3-byte serial 1,000,000 becomes 71,000,000. Every serial from 0 to
                // 9,999,999 lands between 70,000,000 and 79,999,999, which is below the 80,000,000
                // split used by GetOperatingMode.
                serialNumber = serialNumber + 70000000;
            }

            return serialNumber;
        }

        /// <summary>
        /// Reads the status byte at selector 0x213. In the ratio case it makes three more round
        /// trips for numerator, denominator and rollover. Status.Parse then sees 7 bytes, laid out
        /// as status, numerator, denominator and the little-endian rollover at offset 3. Otherwise
        /// it sees just the status byte.
        /// </summary>
        public CeStatus GetStatus()
        {
            var req = new OrionCeIRRequest(this.comLayer, 3) { MessageType = 0x08 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x213);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(1);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            byte data = (byte)responseStream.ReadByte();

            // Example: 0x0A & 7 = 2 selects the ratio form, while 0x0B & 7 = 3 does not.
            bool isRatio = (data & 7) == 2;
            byte[] raw = new byte[isRatio ? 7 : 1];

            raw[0] = data;
            if (isRatio)
            {
                raw[1] = this.GetReadingRatioNumerator();
                raw[2] = this.GetReadingRatioDenominator();
                raw.WriteLittleEndian(3, this.GetReadingRollover());
            }

            // The as cast yields null whenever Status.Parse returns a status that is not a
            // CeStatus.
            return Status.Parse(raw) as CeStatus;
        }

        /// <summary>
        /// Message 0x0b with no payload; the reply is fetched but its content is ignored.
        /// </summary>
        public void PauseRadio()
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x0b };
            req.GetResponse();
        }

        /// <summary>
        /// Writes to selector 0x214 with the data in the position where reads put a count. The
        /// reading goes out as three bytes, and its top byte is sent only for WMM, matching the
        /// widths GetReading returns.
        /// </summary>
        public void SetReading(uint reading, EndpointType endpointType)
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x09 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x214);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteLittleEndianUInt24(reading);

            if (endpointType == EndpointType.WMM)
            {
                stream.WriteByte((byte)(reading >> 24));
            }

            req.GetResponse();
        }

        /// <summary>
        /// Writes to selector 0x27b, the same selector that GetReadingRatioDenominator reads.
        /// </summary>
        public void SetReadingRatioDenominator(byte denominator)
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x09 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x27b);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(denominator);
            req.GetResponse();
        }

        /// <summary>
        /// Writes to selector 0x27a, the same selector that GetReadingRatioNumerator reads.
        /// </summary>
        public void SetReadingRatioNumerator(byte numerator)
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x09 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x27a);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(numerator);
            req.GetResponse();
        }

        /// <summary>
        /// Writes four little-endian bytes to selector 0x27c, matching the count of 4 that
        /// GetReadingRollover requests.
        /// </summary>
        public void SetReadingRollover(uint rollover)
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x09 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x27c);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteLittleEndian(rollover);
            req.GetResponse();
        }

        /// <summary>
        /// Writes 0 to selector 0x219. GetOperatingMode classifies a 0 byte as MobileMode in both
        /// of its branches.
        /// </summary>
        public void StartRadio()
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x09 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x219);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0);
            req.GetResponse();
        }

        /// <summary>
        /// The first two bytes are 0x2d3 in little-endian order. The payload therefore follows the
        /// selector, two zero bytes, data layout of the other 0x09 writes, with 0x23 as the data
        /// byte.
        /// </summary>
        public void StartHighPower(int minutes)
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x09 };
            var stream = req.GetRequestStream();
            stream.WriteByte(0xd3);
            stream.WriteByte(2);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0x23);
            req.GetResponse();
        }

        /// <summary>
        /// Writes 0x0f to selector 0x219. GetOperatingMode classifies 0x0f as SleepMode in both
        /// branches, since 0x0f &amp; 1 = 1 and 0x0f &amp; 0x88 = 0x08.
        /// </summary>
        public void StopRadio()
        {
            var req = new OrionCeIRRequest(this.comLayer, 0) { MessageType = 0x09 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x219);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0x0f);
            req.GetResponse();
        }

        /* Profiling Commands*/
        public ushort GetProfileInterval()
        {
            // Bytes 1, 0, 1, 0 are the little-endian values 1 and 1, the starting read and count
            // layout that StartCeProfileDownload writes under the same message 0x0C. The interval
            // is the 16-bit value at offset 1 with its top four bits cleared, e.g. 0x300F gives
            // 15.
            var req = new OrionCeIRRequest(this.comLayer, 7) { MessageType = 0x0C };
            var stream = req.GetRequestStream();
            stream.WriteByte(1);
            stream.WriteByte(0);
            stream.WriteByte(1);
            stream.WriteByte(0);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            responseStream.Seek(1, SeekOrigin.Current);
            ushort data = responseStream.ReadLittleEndianUInt16();
            data = (ushort)(data & 0xfff);
            return data;
        }

        /// <summary>
        ///    This command will fetch the count of the reads that are still available locally.
        ///    This number has to be stored on the client side to pass to the device when
        ///    trying to start a download because it is adjusted indicated the amount of useful
        ///    reads in them current state.
        /// </summary>
        /// <returns></returns>
        public ushort GetProfileReadsCount()
        {
            var req = new OrionCeIRRequest(this.comLayer, 7) { MessageType = 0x0C };
            var stream = req.GetRequestStream();
            stream.WriteByte(1);
            stream.WriteByte(0);
            stream.WriteByte(1);
            stream.WriteByte(0);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            // Uses the same reply that GetProfileInterval parses, but takes the 16-bit
            // little-endian value at offset 3.
            responseStream.Seek(3, SeekOrigin.Current);
            return responseStream.ReadLittleEndianUInt16();
        }

        /// <summary>
        /// Reads one byte at selector 0x1004 and returns true for any nonzero value.
        /// </summary>
        public bool GetProfilingAbility()
        {
            var req = new OrionCeIRRequest(this.comLayer, 3) { MessageType = 0x08 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x1004);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(1);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            int data = responseStream.ReadByte();
            return !(data == 0);
        }

        /// <summary>
        /// Downloads profile reads in two passes. The first pass requests the full range and
        /// records good frames plus one placeholder for each run of bad-CRC frames. The second pass
        /// re-requests each placeholder's range for up to five rounds. Reads come back in frame
        /// order, timestamped backwards from the moment the download began.
        /// </summary>
        public IEnumerable<OrionProfileRead> GetProfileReads(ushort days, ushort interval, int rollOver)
        {
            var profileReads = new List<OrionProfileRead>();

            // Example: 7 days at a 15-minute interval gives 10080 / 15 = 672 reads. The ushort
            // cast keeps only the low 16 bits, and an interval of 0 throws DivideByZeroException.
            var intervals = (ushort)((1440 * days) / interval);
            // When this is true the first pass is skipped, so frames stays empty, the retry loop
            // finds nothing and the method returns an empty list.
            bool fwBug = this.GetProfileFWBug();
           
            ushort currentRead = intervals;
            List<CeProfileFrame> frames = new List<CeProfileFrame>();
            // Each timestamp is this moment minus interval minutes per read number, so read 4 at a
            // 15-minute interval is stamped 60 minutes earlier.
            DateTime readingStart = DateTime.Now;
            //// First pass of download, it can be out of sync as it requests large amounts
            if (!fwBug)
            {
                // Start and count are both intervals, so the whole range is asked for in one
                // request.
                this.StartCeProfileDownload(intervals, intervals);

                int frameNumber = 0;
                do
                {
                    try
                    {
                        var reader = new OrionCeVariableIRResponseReader(this.comLayer, 120);
                        var result = reader.ReadResponse();
                        if (OrionCeIRCommunications.GetProfileCRCCheck(result))
                        {
                            CeProfileFrame frame = new CeProfileFrame();
                            frame.CRC = true;
                            // currentRead follows the starting read number reported in the frame
                            // rather than a local count. After subtracting the frame length, a
                            // following placeholder starts where this frame ended.
                            currentRead = this.GetProfileStartingReadInFrame(result);
                            frame.StartReadingnumber = currentRead;
                            frame.Reads = this.ParseCeProfileFrame(result, interval, readingStart, rollOver);
                            currentRead -= (ushort)frame.Length;
                            frame.FrameNumber = frameNumber;
                            frameNumber++;
                            frames.Add(frame);
                            // A good frame closes the bad placeholder just before it: the
                            // placeholder's length becomes its start minus this frame's start.
                            // Example: a placeholder at 672 followed by a good frame starting at
                            // 640 covers 32 reads.
                            if (frames.Count == 2 && frames[0].CRC == false)
                            {
                                frames[0].Length = intervals - frame.StartReadingnumber; //starting value is the first intial read.
                            }
                            else if (frames.Count > 1 && frames[frames.Count - 1].CRC == true && frames[frames.Count - 2].CRC == false)
                            {
                                //what was the previous frame
                                frames[frames.Count - 2].Length = frames[frames.Count - 2].StartReadingnumber - frame.StartReadingnumber;
                            }
                        }
                        else
                        {
                            // Consecutive bad frames share one placeholder, which is added only
                            // when no frame exists yet or the previous frame was good. Its length
                            // starts as every remaining read and is trimmed once the next good
                            // frame arrives.
                            if (frames.Count == 0 || frames[frames.Count - 1].CRC)
                            {
                                CeProfileFrame frame = new CeProfileFrame();
                                frame.CRC = false;
                                frame.FrameNumber = frameNumber;
                                frameNumber++;
                                frame.StartReadingnumber = currentRead;
                                frame.Length = currentRead;
                                frames.Add(frame);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the reader or the parsing ends the first pass and
                        // keeps the frames collected so far.
                        break;
                    }
                }
                while (currentRead > 0);
            }

            //Now that the main portion of the frame is download all CRC bad will marked as such, we will download them again.
            //We will try no more than 5 times over the entire dataset to resync from CRC borders.
            // Lazy query, so every evaluation reflects the current CRC flags after retries.
            var crcBadFrames = from framed in frames where !framed.CRC select framed;
            // Each round re-evaluates crcBadFrames, so a frame fixed in an earlier round is not
            // requested again. The loop stops after five rounds or as soon as no bad frame is
            // left.
            int retryAmount = 5;
            bool goodCheck = false;
            for (; crcBadFrames.Count() > 0 && retryAmount > 0; retryAmount--)
            {
                foreach (var frame in crcBadFrames)
                {
                    // Re-requests exactly the placeholder's range: its StartReadingnumber and
                    // Length reads.
                    this.StartCeProfileDownload(frame.StartReadingnumber, (ushort)frame.Length);

                    int readTotalInFrame = frame.Length;
                    while (readTotalInFrame > 0)
                    {
                        // Unlike the first pass, exceptions here are not caught and propagate to
                        // the caller.
                        var reader = new OrionCeVariableIRResponseReader(this.comLayer, 120);
                        var result = reader.ReadResponse();
                        if (OrionCeIRCommunications.GetProfileCRCCheck(result))
                        {
                            currentRead = this.GetProfileStartingReadInFrame(result);
                            frame.StartReadingnumber = currentRead;
                            // Reads from successive good responses are appended, and
                            // readTotalInFrame drops by each response's frame length until the
                            // range is covered.
                            frame.Reads = frame.Reads.Concat(this.ParseCeProfileFrame(result, interval, readingStart, rollOver));
                            goodCheck = true;
                            readTotalInFrame -= this.GetProfileFrameLength(result);
                        }
                        else
                        {
                            // One bad response discards everything gathered for this frame in this
                            // round. A retried range is kept only when all of its responses pass
                            // the CRC check.
                            frame.Reads = new List<OrionProfileRead>();
                            goodCheck = false;
                            break;
                        }
                    }

                    // A frame leaves crcBadFrames only if goodCheck is true at this point.
                    frame.CRC = goodCheck;
                }
            }

            // Flattens the frames in list order, which is download order. A frame whose last retry
            // failed contributes no reads, because its Reads were reset to an empty list.
            var allReads = from item in frames from read in item.Reads select read;
            profileReads.AddRange(allReads);
            return profileReads;
        }

        /// <summary>
        /// Bytes 3 (low) and 4 (high) give the frame's starting read number, e.g. 0x80 and 0x02
        /// give 0x0280 = 640.
        /// </summary>
        public ushort GetProfileStartingReadInFrame(byte[] buffer)
        {
            ushort highByte = buffer[4];
            ushort lowByte = buffer[3];
            return (ushort)((highByte << 8) | lowByte);
        }

        /// <summary>
        /// Bytes 0 and 1 hold the expected CRC, high byte first, and the CRC is computed over every
        /// byte after them. The computed hash's bytes are combined low byte first. A buffer shorter
        /// than two bytes throws IndexOutOfRangeException.
        /// </summary>
        public static bool GetProfileCRCCheck(byte[] buffer)
        {
            ushort crcHigh = buffer[0];
            ushort crcLow = buffer[1];
            ushort expectedCrc = (ushort)((crcHigh << 8) | crcLow);
            CRC16 crc = new CRC16(0x3d65, 0x0, 0xFFFF); //16 bit checksum
            byte[] hashBytes = crc.ComputeHash(buffer, 2, buffer.Length - 2);
            ushort computedCrc = (ushort)((hashBytes[1] << 8) | hashBytes[0]);
            return computedCrc == expectedCrc;
        }

        /// <summary>
        /// Reads two bytes at selector 0x2fc and six bytes at 0x213. It returns true only when the
        /// 16-bit value from 0x2fc has bit 0x0200 set and at least one of 0x0400 and 0x0800. For
        /// example, 0x0600 is true, while 0x0200 alone or 0x0c00 alone is false.
        /// </summary>
        public bool GetProfileFWBug()
        {
            var req = new OrionCeIRRequest(this.comLayer, 4) { MessageType = 0x08 };
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x2fc);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(2);
            var reply = req.GetResponse();
            var responseStream = reply.GetResponseStream();
            ushort option1 = responseStream.ReadLittleEndianUInt16();

            req = new OrionCeIRRequest(this.comLayer, 8) { MessageType = 0x08 };
            stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x213);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(6);
            reply = req.GetResponse();
            responseStream = reply.GetResponseStream();
            byte testFirst = (byte)responseStream.ReadByte();
            responseStream.Seek(5, SeekOrigin.Current);
            byte testLast = (byte)responseStream.ReadByte();
            //then data above & 0x0200 and below & 0x0c00 for profiling Ce profiling bug
            return ((option1 & 0x0200) == 0x0200) && ((option1 & 0x0c00) > 0);
        }

        /// <summary>
        /// Sends message 0x0C with the starting read number and the read count as little-endian
        /// 16-bit values, using a variable-length reader for the reply. Any exception is swallowed
        /// and null is returned. GetProfileReads then reads frames with new readers either way.
        /// </summary>
        public Stream StartCeProfileDownload(ushort startingRead, ushort readsToGet)
        {
            try
            {
                var req = new OrionCeIRRequest(this.comLayer, new OrionCeVariableIRResponseReader(this.comLayer, 120)) { MessageType = 0x0C };
                var stream = req.GetRequestStream();
                stream.WriteLittleEndian(startingRead);
                stream.WriteLittleEndian(readsToGet);
                var reply = req.GetResponse();
                return reply.GetResponseStream();
            }
            catch (Exception)
            {
               //// The return can be bad if the profiler sends back a bad return
            }

            return null;
        }

        /// <summary>
        /// Turns byte 2 into a read count: one base read plus one read per 3-byte entry beyond the
        /// first 6 bytes, matching ParseCeProfileFrame. Example: 96 gives (96 - 6) / 3 + 1 = 31
        /// reads.
        /// </summary>
        public int GetProfileFrameLength(byte[] buffer)
        {
            return (buffer[2] - 6) / 3 + 1;
        }

        /// <summary>
        /// Builds absolute reads from one frame. It starts with a 32-bit little-endian base read at
        /// bytes 5 to 8, then takes 3-byte little-endian entries from byte 9. Each entry is either
        /// 0xFFFFFF for an invalid slot or a signed 20-bit delta with flag bits above it.
        /// </summary>
        private IEnumerable<OrionProfileRead> ParseCeProfileFrame(byte[] buffer, int interval, DateTime readingDateTimeStart, int rollOver)
        {
            uint indicatedReading;
            int totalReading = 0;
            DateTime timestamp;
            uint currentData = 0;
            uint negativeDelta = 0;
            bool tamper = false;
            bool leak = false;
            bool deviceError = false;

            byte data = 0;
            bool isReadingValid = false;
            OrionProfileRead orionProfileRead = null;
            ushort currentRead = this.GetProfileStartingReadInFrame(buffer);
            ushort nextReadIncrement = currentRead;
            int totalReadsToProcess = this.GetProfileFrameLength(buffer);
            ushort readsRemaining = (ushort)totalReadsToProcess;
            indicatedReading = (((uint)buffer[8] << 24) | ((uint)buffer[7] << 16) | ((uint)buffer[6] << 8) | buffer[5]);
            totalReading = (int)indicatedReading;

            // currentData is still 0 here, so the base read always gets Tamper and Leak false.
            data = (byte)((currentData >> 16) & 0xf0);
            tamper = (data & 0x80) == 0x80;
            leak = (data & 0x40) == 0x40;

            // Example: starting read 640 at a 15-minute interval stamps the base read 9600 minutes
            // before readingDateTimeStart. Each later entry is one interval newer.
            timestamp = readingDateTimeStart.Subtract(new TimeSpan(0, interval * nextReadIncrement, 0));
            orionProfileRead = new OrionProfileRead() { Read = (uint)totalReading, TimeStamp = timestamp, Tamper = tamper, Leak = leak, ReverseFlow = false, DeviceError = deviceError };

            IList<OrionProfileRead> profileReads = new List<OrionProfileRead>();
            profileReads.Add(orionProfileRead);

            //// Now read the remaining reads of the frame. Skip the first block that we pulled above to prime the pump with the base read.
            readsRemaining--;
            int moreReadsToProcess = totalReadsToProcess - 1;
            int startingByte = 9;
            while (moreReadsToProcess > 0)
            {
                currentData = (uint)((buffer[startingByte++]) | (buffer[startingByte++] << 8) | (buffer[startingByte++] << 16));

                moreReadsToProcess--;
                nextReadIncrement--;
                readsRemaining--;

                // An all-ones entry gives a read marked invalid with Read = uint.MaxValue and
                // leaves totalReading unchanged, so later deltas continue from the last valid
                // total.
                isReadingValid = !(currentData == 0xFFFFFF);
                timestamp = readingDateTimeStart.Subtract(new TimeSpan(0, interval * nextReadIncrement, 0));
                if (isReadingValid)
                {
                    // Bits 23 and 22 of the entry carry the tamper and leak flags.
                    data = (byte)((currentData >> 16) & 0xf0);
                    tamper = (data & 0x80) == 0x80;
                    leak = (data & 0x40) == 0x40;
                    // Bit 19 is the sign of a 20-bit two's-complement delta. Sign-extending,
                    // inverting and adding one gives its magnitude. Example: entry 0x0FFFFE
                    // becomes 0xFFFFFFFE, then 1, then 2, so 2 is subtracted.
                    if ((currentData & 0x80000) == 0x80000)
                    {
                        negativeDelta = currentData & 0xFFFFF;
                        negativeDelta = negativeDelta | 0xfff00000;
                        negativeDelta = ~negativeDelta;
                        negativeDelta = negativeDelta + 1;
                        totalReading -= (int)negativeDelta;
                    }
                    else
                    {
                        // Positive deltas use only the low 20 bits, so the flag bits are dropped:
                        // 0x400010 still adds just 16.
                        totalReading += ((int)currentData & 0x0fffff);
                    }

                    // Totals at or above rollOver wrap: with rollOver 1,000,000, a total of
                    // 1,000,005 becomes 5. A rollOver of 0 makes the modulo throw
                    // DivideByZeroException for any non-negative total.
                    if (totalReading >= rollOver)
                    {
                        totalReading -= rollOver;
                        totalReading = totalReading % rollOver;
                    }

                    orionProfileRead = new OrionProfileRead() { Read = (uint)totalReading, TimeStamp = timestamp, Tamper = tamper, Leak = leak, ReverseFlow = false, Valid = true };
                }
                else
                {
                    orionProfileRead = new OrionProfileRead() { Read = uint.MaxValue, TimeStamp = timestamp, Valid = false };
                }
                
                profileReads.Add(orionProfileRead);
            }

            return profileReads;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Disposed guards against repeated calls. Only the explicit Dispose path releases comLayer
        /// and sets it to null; the finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                if (disposing)
                {
                    this.comLayer.SafeDispose();
                    this.comLayer = null;
                }

                this.Disposed = true;
            }
        }

        #endregion
    }
}
