using System.IO;
using System.Linq;
using System.Text;
using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.Arrays;
using Xunit;

namespace ElvoTor.Tests.FileFormats
{
    public class SGUFILZRW1Tests
    {
        private const uint BlockMagic = 1465014860u;

        // A packed stream: the tag, the expected total, then each block's length and bytes.
        private static BinaryReader Stream(uint magic, uint total, params byte[][] blocks)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(magic);
            w.Write(total);
            foreach (var block in blocks)
            {
                w.Write((ushort)block.Length);
                w.Write(block);
            }
            return new BinaryReader(new MemoryStream(ms.ToArray()));
        }

        private static string Unpack(BinaryReader input)
        {
            var output = new MemoryTributary();
            new SGUFILZRW1().Decompress(input, output);
            return Encoding.ASCII.GetString(output.ToArray());
        }

        private static byte[] Stored(string text) => new byte[] { 0x80 }.Concat(Encoding.ASCII.GetBytes(text)).ToArray();

        [Fact]
        public void CompressedBlockExpandsLiteralsBackReferencesAndRuns()
        {
            // Control word 0x1800: three literals, a back reference, a run, then a literal.
            // The reference (offset 3, nibble 3) copies six bytes; the run (count 0) writes 16.
            byte[] block = { 0x00, 0x18, 0x00, (byte)'a', (byte)'b', (byte)'c', 0x00, 0x33, 0x00, 0x00, 0x00, (byte)'z', (byte)'!' };

            Assert.Equal("abcabcabc" + new string('z', 16) + "!", Unpack(Stream(BlockMagic, 26, block)));
        }

        [Fact]
        public void StoredBlocksAreCopiedAsIsAndAFullBlockIsFollowedByTheNext()
        {
            Assert.Equal("hello", Unpack(Stream(BlockMagic, 5, Stored("hello"))));

            // Eight runs of 4096 fill a whole 32768-byte block, so the next block is read too.
            var full = new byte[] { 0x00, 0xFF, 0x00 }.Concat(Enumerable.Repeat(new byte[] { 0x00, 0x0F, 0xF0, (byte)'q' }, 8).SelectMany(b => b)).ToArray();
            Assert.Equal(new string('q', 32768) + "xy", Unpack(Stream(BlockMagic, 32770, full, Stored("xy"))));
        }

        [Fact]
        public void UnpackerBlocksOfSeveralBytesAreReadAndWrittenWhole()
        {
            // An LZH! stream that unpacks to nothing, followed by three more input bytes.
            var packed = new MemoryStream();
            var w = new BinaryWriter(packed);
            w.Write(0x4C5A4821u); w.Write(0); w.Write(new byte[] { 1, 2, 3 });
            var output = new MemoryTributary();
            var lzrw1 = new SGUFILZRW1();
            lzrw1.Decompress(new BinaryReader(new MemoryStream(packed.ToArray())), output);

            byte[] read = new byte[3];
            ushort actual = 0;
            lzrw1.GetBlock(ref read[0], 3, ref actual);
            Assert.Equal(3, actual);
            Assert.Equal(new byte[] { 1, 2, 3 }, read);

            byte[] written = { 4, 5, 6 };
            lzrw1.PutBlock(ref written[0], 3, ref actual);
            lzrw1.PutBlock(ref written[0], 0, ref actual);
            Assert.Equal(written, output.ToArray());
        }

        [Fact]
        public void WrongTotalOrUnknownTagIsRefused()
        {
            Assert.Throws<SGUFITrickDecompressingException>(() => Unpack(Stream(BlockMagic, 6, Stored("hello"))));
            Assert.Throws<SGUFITrickDecompressingException>(() => Unpack(Stream(0x12345678u, 5, Stored("h"))));
        }
    }
}
