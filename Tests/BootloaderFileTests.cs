/*
 * Builds a bootloader image in memory and checks the header values ParseEndpointBootloaderFile
 * reads from it. It then sends the image through OrionMeIRCommunications over a scripted link and
 * compares the frames written. A second image checks how a data length that is not a multiple of
 * the block size is split.
 */
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.OrionMe;
using Xunit;
using static CalvaVo.FieldSoftware.Tests.OrionMeEndpoint;

namespace CalvaVo.FieldSoftware.Tests
{
    public class BootloaderFileTests
    {
        [Fact]
        public void ParsesFileAndBootloadsItsBlocks()
        {
            // 244 bytes skipped; block size 4, start 0x8000, limit 0xFFFF; 2 bytes skipped; 8 data
            // bytes, password, version 1.9 and checksum; then the data.
            var file = new MemoryStream(new byte[244].Concat(B(
                4, 0, 0, 0, 0x00, 0x80, 0, 0, 0xFF, 0xFF, 0, 0, 0, 0, 8, 0, 0x78, 0x56, 0x34, 0x12, 0x09, 0x01, 0xEF, 0xBE, 0xAD, 0xDE,
                0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88)).ToArray());
            var image = new ParseEndpointBootloaderFile(file);
            Assert.Equal(new uint[] { 4, 0x8000, 0xFFFF }, new[] { image.DataBlocksize, image.StartingAddress, image.UpperAddressLimit });

            var link = Answering(B(0x90, 0x00), B(0x93, 0xFE));
            var me = new OrionMeIRCommunications(link);
            Assert.Equal(SetResponse.Ok, me.BootloadEnter(image.ByteCount, image.Password, image.Version, image.CheckSum));
            Assert.All(image.Blocks, block => Assert.Equal(SetResponse.ChecksumError, me.ProgramBlock(block)));
            // After length 13 and type 0x90, the enter frame copies the file's count, password,
            // version and checksum bytes as they stand. FB is the low byte of the sum of all bytes
            // after B4, which is 0x4FB.
            Assert.Equal(B(0xB4, 0x0D, 0x00, 0x90, 0x08, 0x00, 0x78, 0x56, 0x34, 0x12, 0x09, 0x01, 0xEF, 0xBE, 0xAD, 0xDE, 0xFB), link.Written[0]);
            // Skip(1) drops the enter frame; each block then goes out as type 0x93 followed by its
            // four bytes.
            Assert.Equal(new[] { B(0x93, 0x11, 0x22, 0x33, 0x44), B(0x93, 0x55, 0x66, 0x77, 0x88) }, Messages(link).Skip(1));

            // Six data bytes in blocks of four: the last block holds the two left over.
            file = new MemoryStream(new byte[244].Concat(B(4, 0, 0, 0, 0x00, 0x80, 0, 0, 0xFF, 0xFF, 0, 0, 0, 0, 6, 0)).Concat(new byte[10]).Concat(B(1, 2, 3, 4, 5, 6)).ToArray());
            Assert.Equal(new[] { B(1, 2, 3, 4), B(5, 6) }, new ParseEndpointBootloaderFile(file).Blocks);
        }
    }
}
