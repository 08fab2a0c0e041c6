/*
 * Reads the 1.15 electronic key layout. After the 1.14 chain it reads five wafer fields in a fixed
 * order: a date-time, a string and three bytes. Their position in the stream is the only thing
 * that ties each value to its property.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 15)]
    public class SGUFISectionElectronicKeys_1_15 : SGUFISectionElectronicKeys_1_14
    {
        private DateTime _WaferSort;
        private string _WaferLot;
        private byte _WaferNumber;
        private byte _WaferCoordinateX;
        private byte _WaferCoordinateY;

        public DateTime WaferSort
        {
            get { return _WaferSort; }
            set { _WaferSort = value; }
        }
        public string WaferLot
        {
            get { return _WaferLot; }
            set { _WaferLot = value; }
        }
        public byte WaferNumber
        {
            get { return _WaferNumber; }
            set { _WaferNumber = value; }
        }
        public byte WaferCoordinateX
        {
            get { return _WaferCoordinateX; }
            set { _WaferCoordinateX = value; }
        }
        public byte WaferCoordinateY
        {
            get { return _WaferCoordinateY; }
            set { _WaferCoordinateY = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // If the 1.15 fields may not be read, all five wafer properties keep their prior
            // values. On a new instance these are the default DateTime, a null string and zero
            // bytes.
            if (!CanReadMoreFields(new SGUFIVersion(1, 15)))
            {
                return;
            }
            // Each read advances the reader, so changing this order would misread every later
            // wafer value.
            WaferSort = reader.ReadDateTime();
            WaferLot = reader.ReadString();
            // WaferNumber and the two coordinates are single bytes, so each holds a value from 0
            // to 255.
            WaferNumber = reader.ReadByte();
            WaferCoordinateX = reader.ReadByte();
            WaferCoordinateY = reader.ReadByte();
        }
    }
}
