/*
 * Adds wafer data for sides A and B to the 1.14 Cylinders model. Each side has a sort date, a lot
 * string, and a wafer number with X and Y coordinates held as single bytes. Read calls the base
 * chain first, so the older fields are consumed in stream order. It then reads the ten new values
 * as two blocks of the same layout, A then B, unless CanReadMoreFields rejects version 1.15.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    /// <summary>
    /// A class that implements Cylinders section, version 1.15
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 15)]
    public class SGUFISectionCylinders_1_15 : SGUFISectionCylinders_1_14
    {
        /// <summary>
        /// The wafer number and coordinates are byte fields, so each holds 0 to 255 and takes the
        /// single byte that ReadByte returns.
        /// </summary>
        DateTime waferSortA;
        string waferLotA;
        Byte waferNumberA;
        Byte waferCoordinateXA;
        Byte waferCoordinateYA;

        DateTime waferSortB;
        string waferLotB;
        Byte waferNumberB;
        Byte waferCoordinateXB;
        Byte waferCoordinateYB;

        public SGUFISectionCylinders_1_15()
        {
        }

        public DateTime WaferSortA { get => waferSortA; set => waferSortA = value; }
        public string WaferLotA { get => waferLotA; set => waferLotA = value; }
        public Byte WaferNumberA { get => waferNumberA; set => waferNumberA = value; }
        public Byte WaferCoordinateXA { get => waferCoordinateXA; set => waferCoordinateXA = value; }
        public Byte WaferCoordinateYA { get => waferCoordinateYA; set => waferCoordinateYA = value; }
        public DateTime WaferSortB { get => waferSortB; set => waferSortB = value; }
        public string WaferLotB { get => waferLotB; set => waferLotB = value; }
        public Byte WaferNumberB { get => waferNumberB; set => waferNumberB = value; }
        public Byte WaferCoordinateXB { get => waferCoordinateXB; set => waferCoordinateXB = value; }
        public Byte WaferCoordinateYB { get => waferCoordinateYB; set => waferCoordinateYB = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 15)))
            {
                // On this return the two dates keep default(DateTime), the lot strings stay null
                // and the six byte fields stay 0.
                return;
            }

            // Each block reads date, lot, number, X and Y in that order. Block B must follow block
            // A exactly, or every later value is misread.
            WaferSortA = reader.ReadDateTime();
            WaferLotA = reader.ReadString();
            WaferNumberA = reader.ReadByte();
            WaferCoordinateXA = reader.ReadByte();
            WaferCoordinateYA = reader.ReadByte();
            WaferSortB = reader.ReadDateTime();
            WaferLotB = reader.ReadString();
            WaferNumberB = reader.ReadByte();
            WaferCoordinateXB = reader.ReadByte();
            WaferCoordinateYB = reader.ReadByte();
        }
    }
}
