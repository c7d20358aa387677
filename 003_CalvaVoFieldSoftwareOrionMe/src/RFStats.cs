/*
 * Holds six 32-bit radio counters, read from a response stream or set through properties:
 * transmitted, retries, received, sync errors, CRC errors and false locks. The stream constructor
 * and WriteToStream use the same field order, each value little-endian. Writing an instance that
 * was read from a stream therefore reproduces the bytes it came from.
 */
using System.IO;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class RFStats
    {
        /// <summary>
        /// Leaves every counter at zero.
        /// </summary>
        public RFStats()
        {
        }

        public RFStats(Stream responseStream)
        {
            //LitteEndian uint Packets transmitted
            txCounter = responseStream.ReadLittleEndianUInt32();
            //LitteEndian uint TX Retries
            txRetryCnt = responseStream.ReadLittleEndianUInt32();
            //LitteEndian uint Packets Recieved
            rxCounter = responseStream.ReadLittleEndianUInt32();
            //LitteEndian uint Sync Errors
            syncErrCnt = responseStream.ReadLittleEndianUInt32();
            //LitteEndian uint CRC Errors
            crcErrCnt = responseStream.ReadLittleEndianUInt32();
            //LitteEndian uint False Lock
            falseLkCnt = responseStream.ReadLittleEndianUInt32();
        }

        /// <summary>
        /// The order here must stay matched to the stream constructor, since neither side marks
        /// where one counter ends and the next begins.
        /// </summary>
        public void WriteToStream(Stream stream)
        {
            stream.WriteLittleEndian(txCounter);
            stream.WriteLittleEndian(txRetryCnt);
            stream.WriteLittleEndian(rxCounter);
            stream.WriteLittleEndian(syncErrCnt);
            stream.WriteLittleEndian(crcErrCnt);
            stream.WriteLittleEndian(falseLkCnt);
        }

        /// <summary>
        /// These are backing fields for the properties below. Their declaration order does not
        /// affect the wire order, which the constructor and WriteToStream fix.
        /// </summary>
        private uint txCounter;
        private uint txRetryCnt;
        private uint rxCounter;
        private uint syncErrCnt;
        private uint crcErrCnt;
        private uint falseLkCnt;

        public uint TXCounter
        {
            get { return txCounter; }
            set { txCounter = value; }
        }

        public uint TXRetryCnt
        {
            get { return txRetryCnt; }
            set { txRetryCnt = value; }
        }

        public uint RXCounter
        {
            get { return rxCounter; }
            set { rxCounter = value; }
        }

        public uint SyncErrCnt
        {
            get { return syncErrCnt; }
            set { syncErrCnt = value; }
        }

        public uint CRCErrCnt
        {
            get { return crcErrCnt; }
            set { crcErrCnt = value; }
        }

        public uint FalseLkCnt
        {
            get { return falseLkCnt; }
            set { falseLkCnt = value; }
        }
    }
}
