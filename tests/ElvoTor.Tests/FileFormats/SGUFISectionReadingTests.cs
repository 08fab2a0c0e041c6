using System;
using System.IO;
using System.Text;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByKey;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using Xunit;

namespace ElvoTor.Tests.FileFormats
{
    public class SGUFISectionReadingTests
    {
        private static CustomSGUFIMemoryStreamReader Reader(Action<BinaryWriter> write)
        {
            var ms = new MemoryStream();
            write(new BinaryWriter(ms));
            return new CustomSGUFIMemoryStreamReader(ms.ToArray());
        }

        [Fact]
        public void StreamReaderReadsLittleEndianFieldsDelphiDatesAndRefusesToReadPastTheEnd()
        {
            var reader = Reader(w =>
            {
                w.Write(-2); w.Write((short)-3); w.Write((ushort)65000); w.Write((byte)2);
                w.Write(0.0); w.Write(45000.5);
                w.Write(0); w.Write(3); w.Write(new byte[] { 7, 8, 9 });
            });

            Assert.Equal(-2, reader.ReadInteger());
            Assert.Equal(-3, reader.ReadShort());
            Assert.Equal(65000, reader.ReadWord());
            Assert.True(reader.ReadBoolean());
            Assert.Equal(DateTime.MinValue, reader.ReadDateTime());
            Assert.Equal(new DateTime(2023, 3, 15, 12, 0, 0), reader.ReadDateTime());
            Assert.Empty(reader.ReadBytes());
            Assert.Equal(new byte[] { 7, 8, 9 }, reader.ReadBytes());
            Assert.Throws<EndOfStreamException>(() => reader.ReadFixedBytes(1));
            Assert.Equal(new DateTime(1900, 1, 1, 6, 0, 0), SGUFIDateTime.FromSGUFI(2.25));
        }

        [Fact]
        public void ImportedSectionReadsOnlyTheFieldsItsFileVersionWrote()
        {
            // Version 1.0 holds 39 integers and one flag after the twentieth; 1.1 adds one
            // integer, 1.2 two, 1.4 four.
            Action<BinaryWriter> write = w =>
            {
                for (int i = 1; i <= 80; i++)
                {
                    w.Write(i);
                    if (i == 20) w.Write(true);
                }
            };

            var counters = new SGUFISectionSystemCounters_1_8();
            var reader = Reader(write);
            counters.Read(reader, new SGUFIVersion(1, 2));

            Assert.Equal(1, counters.IDSystem);
            Assert.True(counters.IsLastVersion);
            Assert.Equal(21, counters.FromVersion);
            Assert.Equal(39, counters.NextMasterCKeyHWUID);
            Assert.Equal(40, counters.MapQty);
            Assert.Equal(42, counters.CylProfileQty);
            Assert.Equal(0, counters.NextDBKBlock);
            Assert.Equal(169, reader.Position);

            counters = new SGUFISectionSystemCounters_1_8();
            reader = Reader(write);
            counters.Read(reader, new SGUFIVersion(1, 10));
            Assert.Equal(43, counters.NextDBKBlock);
            Assert.Equal(48, counters.PIDNextSystemZone);

            counters = new SGUFISectionSystemCounters_1_8();
            reader = Reader(write);
            counters.Read(reader, new SGUFIVersion(0, 9));
            Assert.Equal(0, counters.IDSystem);
            Assert.Equal(0, reader.Position);
        }

        [Fact]
        public void DoorByKeyRecordsFollowOneAnotherWithTheirShortAndFlagFields()
        {
            var reader = Reader(w =>
            {
                for (int r = 0; r < 2; r++)
                {
                    w.Write(5); w.Write(3 + r); w.Write((short)(r + 1)); w.Write(100 + r); w.Write(200 + r);
                    w.Write(r == 1); w.Write(10); w.Write(11 + r); w.Write((short)(-1 - r));
                }
            });

            var first = new SGUFISectionDoorByKeys_1_0();
            var second = new SGUFISectionDoorByKeys_1_0();
            first.Read(reader, new SGUFIVersion(1, 0));
            second.Read(reader, new SGUFIVersion(1, 0));

            Assert.Equal(1, first.ElementType);
            Assert.Equal(200, first.PIDDoor);
            Assert.False(first.IsLastVersion);
            Assert.Equal(-1, first.DoorType);
            Assert.Equal(4, second.NumX);
            Assert.Equal(101, second.PIDElement);
            Assert.True(second.IsLastVersion);
            Assert.Equal(12, second.ToVersion);
            Assert.Equal(-2, second.DoorType);
            Assert.Equal(reader.Length, reader.Position);
        }

        [Fact]
        public void MemoryStreamReaderDecodesPlainTextAndReadsOnlyTheRestToTheEnd()
        {
            var reader = Reader(w =>
            {
                w.Write(5); w.Write(Encoding.ASCII.GetBytes("Door1"));
                w.Write(new byte[] { 7, 8, 9 });
            });

            Assert.Equal("Door1", reader.ReadString());
            Assert.Equal(new byte[] { 7, 8, 9 }, reader.ReadToEnd());
        }

        [Fact]
        public void PreviewInfoReaderReadsTheLengthsOfItsTextsAndBytesBigEndian()
        {
            var reader = new CustomSGUFIPreviewInfoMemoryStreamReader(new byte[]
            {
                0, 0, 0, 5, (byte)'D', (byte)'o', (byte)'o', (byte)'r', (byte)'1',
                0, 0, 0, 2, 7, 8,
                1, 0, 0, 0, 1, 9
            });

            Assert.Equal("Door1", reader.ReadString());
            Assert.Equal(new byte[] { 7, 8 }, reader.ReadBytes());
            Assert.Equal(new byte[] { 9 }, reader.ReadImage());
        }

        [Fact]
        public void CatalogProductRecordsFollowOneAnotherEndingWithTheirStatus()
        {
            Action<BinaryWriter, string> text = (w, value) => { w.Write(value.Length); w.Write(Encoding.ASCII.GetBytes(value)); };
            var reader = Reader(w =>
            {
                for (int r = 0; r < 2; r++)
                {
                    w.Write(10 + r); w.Write(20 + r); w.Write(30 + r); w.Write(40 + r);
                    text(w, "REF" + r); text(w, "Product" + r); text(w, "");
                    w.Write(false);
                    for (int f = 1; f <= 7; f++) text(w, "F" + f);
                    text(w, "Description" + r);
                    w.Write(50 + r); w.Write((short)(60 + r)); w.Write(70 + r); w.Write((short)(80 + r));
                }
            });

            var first = new SGUFISectionCatalogProducts_1_0();
            var second = new SGUFISectionCatalogProducts_1_0();
            first.Read(reader, new SGUFIVersion(1, 0));
            second.Read(reader, new SGUFIVersion(1, 0));

            Assert.Equal(10, first.PIDCatalog);
            Assert.Equal(80, first.ProductStatus);
            Assert.Equal(11, second.PIDCatalog);
            Assert.Equal("Product1", second.ProductName);
            Assert.Equal(81, second.ProductStatus);
            Assert.Equal(reader.Length, reader.Position);
        }
    }
}
