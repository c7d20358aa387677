/*
 * Parses a boot loader image from a stream. It skips 244 bytes from the current position and reads
 * a header of addresses, sizes, password, version and checksum. It then splits the following
 * ByteCount bytes into blocks of DataBlocksize, all read in order.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ParseEndpointBootloaderFile
    {
        public ParseEndpointBootloaderFile(Stream fileData)
        {
            // Skips relative to the current position, so the stream must support seeking; the
            // header fields end 270 bytes on from where parsing started.
            fileData.Seek(244, SeekOrigin.Current);
            this.DataBlocksize = fileData.ReadLittleEndianUInt32();
            this.StartingAddress = fileData.ReadLittleEndianUInt32();
            this.UpperAddressLimit = fileData.ReadLittleEndianUInt32();

            fileData.Seek(2, SeekOrigin.Current);
            this.ByteCount = fileData.ReadLittleEndianUInt16();
            this.Password = fileData.ReadLittleEndianUInt32();
            this.Version = fileData.ReadLittleEndianUInt16();
            this.CheckSum = fileData.ReadLittleEndianUInt32();

            // The last block holds what is left. For example, 1000 bytes with 256-byte blocks
            // gives 3 blocks of 256 and one of 232. A block size of zero throws.
            int blockCount = (ByteCount + (int)DataBlocksize - 1) / (int)DataBlocksize;
            this.Blocks = new List<byte[]>();
            for (int i = 0; i < blockCount; i++)
            {
                byte[] block = new byte[Math.Min(DataBlocksize, ByteCount - i * DataBlocksize)];
                // A short read throws EndOfStreamException, so a file with fewer than ByteCount
                // data bytes is rejected rather than padded.
                if (fileData.Read(block, 0, block.Length) != block.Length)
                {
                    throw new EndOfStreamException();
                }
                Blocks.Add(block);
            }
        }

        public uint DataBlocksize { get; set; }

        public uint StartingAddress { get; set; }

        public uint UpperAddressLimit { get; set; }

        public ushort ByteCount { get; set; }

        public uint Password { get; set; }

        public ushort Version { get; set; }

        public uint CheckSum { get; set; }

        public IList<byte[]> Blocks { get; set; }
    }
}
