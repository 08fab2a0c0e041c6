/*
 * Adds the fields introduced at CKeys version 1.10 on top of the 1.9 layout: a wafer date-time, a
 * string and three single bytes.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 10)]
    public class SGUFISectionCKeys_1_10 : SGUFISectionCKeys_1_9
    {
        public DateTime WaferSort { get; set; }
        public string WaferLote { get; set; }
        public byte WaferNumber { get; set; }
        public byte WaferCoordinateX { get; set; }
        public byte WaferCoordinateY { get; set; }

        public SGUFISectionCKeys_1_10() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The inherited fields are read first because they come earlier in the stream, so the
            // reader sits after the 1.9 field before these reads start.
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 10)))
                return;

            // Read order must match the stored layout; if the check above fails, these five
            // properties keep their defaults (DateTime.MinValue, null, 0, 0, 0).
            WaferSort = reader.ReadDateTime();
            WaferLote = reader.ReadString();
            WaferNumber = reader.ReadByte();
            WaferCoordinateX = reader.ReadByte();
            WaferCoordinateY = reader.ReadByte();
        }
    }
}
