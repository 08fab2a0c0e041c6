/*
 * Turns one serialized Cylinders section record into a flat set of public properties. The
 * attribute tags the class with the Cylinders section type and the numbers 1 and 0. Read first
 * lets the base class consume its own part of the stream. It then asks CanReadMoreFields whether
 * fields of version 1.0 may be read, and if so pulls every property from the reader in one fixed
 * sequence. That sequence is the record layout, so the order of the assignments in Read and the
 * reader call used for each one must match the stream exactly.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using System;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{

    /// <summary>
    /// Marks the class with the Cylinders section type and the numbers 1 and 0, matching the
    /// version passed to CanReadMoreFields in Read.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 0)]   
    public class SGUFISectionCylinders_1_0 : SGUFISectionData
    {


        /// <summary>
        /// IUID is the first value Read takes from the stream after the base data.
        /// </summary>
        public string IUID { get; set; }
        public int PID { get; set; }
        public int IDSystem { get; set; }
        public int IDCylinder { get; set; }
        public int USAKey { get; set; }
        public int Qty { get; set; }
        public int Ordered { get; set; }
        public int Flags { get; set; }
        public short CylStatus { get; set; }
        public int ProfileRef { get; set; }
        public short CylType { get; set; }
        public int XBlock { get; set; }
        public short CLIQType { get; set; }
        /// <summary>
        /// These three code properties are filled by ReadStringAsBytes, so they hold raw bytes
        /// rather than text.
        /// </summary>
        public byte[] ManualCodes { get; set; }
        public byte[] CalculatedCodes { get; set; }
        public byte[] AssistantCodes { get; set; }
        /// <summary>
        /// ChangedDate comes from ReadDateTime; on a fresh instance it stays at DateTime.MinValue
        /// if Read returns early.
        /// </summary>
        public DateTime ChangedDate { get; set; }
        public bool Locked { get; set; }
        public string AdditionalInfo { get; set; }
        public short DeviceType { get; set; }
        /// <summary>
        /// Many properties come in A and B pairs, and Read always takes the A value immediately
        /// before its B value.
        /// </summary>
        public int SerialNoA { get; set; }
        public int SerialNoB { get; set; }
        public int PIDDoor { get; set; }
        public int CylPos { get; set; }
        public int SLPosition { get; set; }
        public int PIDProduct { get; set; }
        public int PIDConfig { get; set; }
        public int PIDElecProductA { get; set; }
        public int PIDElecProductB { get; set; }
        public bool IsLastVersion { get; set; }
        public int FromVersion { get; set; }
        public int ToVersion { get; set; }
        public int IDOrder { get; set; }
        public bool Pickmarked { get; set; }
        public int TimeZoneOffset { get; set; }
        public short USAType { get; set; }
        public string LengthA { get; set; }
        public string LengthB { get; set; }
        public string CylName { get; set; }
        public string CylMark { get; set; }
        public string AltCylMark { get; set; }
        public string USAMark { get; set; }
        public string Colour { get; set; }
        public string LockType { get; set; }
        public string Side { get; set; }
        public string CylTypeName { get; set; }
        public int PIDCatalog { get; set; }
        public int IDDelivery { get; set; }
        public bool IsComment { get; set; }
        public short ProgrammedModeA { get; set; }
        public short ProgrammedModeB { get; set; }
        public int Delivered { get; set; }
        public int CompVersionA { get; set; }
        public int CompVersionB { get; set; }
        public DateTime BoardDateStampA { get; set; }
        public DateTime BoardDateStampB { get; set; }
        public int HWGRIDA { get; set; }
        public int HWGRIDB { get; set; }
        public int HWUIDA { get; set; }
        public int HWUIDB { get; set; }
        public DateTime ProgrammingDateA { get; set; }
        public DateTime ProgrammingDateB { get; set; }
        public int InDoorPosition { get; set; }
        public bool CanModifyCyl { get; set; }
        public byte[] COptionsA { get; set; }
        public byte[] COptionsB { get; set; }
        public string MarkCode { get; set; }
        public int NumX { get; set; }
        public string SideCode { get; set; }
        public int Status { get; set; }
        public bool ReprogrammingNeededA { get; set; }
        public bool ReprogrammingNeededB { get; set; }
        public int ITCode1 { get; set; }
        public bool ExtendedMemory { get; set; }
        public int PIDFirmwareAHW { get; set; }
        public int PIDElecProductAHW { get; set; }
        public int PIDFirmwareBHW { get; set; }
        public int PIDElecProductBHW { get; set; }
        public bool FuturePlanned { get; set; }
        public short DeletedStatus { get; set; }


        /// <summary>
        /// Leaves every property at its default value (null for strings and arrays, zero, false,
        /// DateTime.MinValue); only Read fills them.
        /// </summary>
        public SGUFISectionCylinders_1_0()
        {
        }





        /// <summary>
        /// Fills the properties from the reader. The version argument goes only to the base Read;
        /// the guard below tests against a fixed 1.0.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Must run first: the base part of the record sits ahead of these fields, and skipping
            // it would shift every later read onto the wrong bytes.
            base.Read(reader, version);

            // If fields of version 1.0 may not be read, Read returns before consuming anything
            // more, leaving the properties as they were.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // From here each call takes the next value from the stream, so inserting, removing or
            // reordering a line changes how all following bytes are read.
            IUID = reader.ReadString();
            PID = reader.ReadInteger();
            IDSystem = reader.ReadInteger();
            IDCylinder = reader.ReadInteger();
            USAKey = reader.ReadInteger();
            Qty = reader.ReadInteger();
            Ordered = reader.ReadInteger();
            Flags = reader.ReadInteger();
            // Shorts, integers and booleans are interleaved, so each property must keep its exact
            // reader call; swapping ReadShort for ReadInteger would misread this value and
            // everything after it.
            CylStatus = reader.ReadShort();
            ProfileRef = reader.ReadInteger();
            CylType = reader.ReadShort();
            XBlock = reader.ReadInteger();
            CLIQType = reader.ReadShort();
            // The code blocks are read with ReadStringAsBytes, while other text fields use
            // ReadString.
            ManualCodes = reader.ReadStringAsBytes();
            CalculatedCodes = reader.ReadStringAsBytes();
            AssistantCodes = reader.ReadStringAsBytes();
            ChangedDate = reader.ReadDateTime();
            Locked = reader.ReadBoolean();
            AdditionalInfo = reader.ReadString();
            DeviceType = reader.ReadShort();
            SerialNoA = reader.ReadInteger();
            SerialNoB = reader.ReadInteger();
            PIDDoor = reader.ReadInteger();
            CylPos = reader.ReadInteger();
            SLPosition = reader.ReadInteger();
            PIDProduct = reader.ReadInteger();
            PIDConfig = reader.ReadInteger();
            PIDElecProductA = reader.ReadInteger();
            PIDElecProductB = reader.ReadInteger();
            // IsLastVersion, FromVersion and ToVersion are read back to back as one boolean
            // followed by two integers.
            IsLastVersion = reader.ReadBoolean();
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            IDOrder = reader.ReadInteger();
            Pickmarked = reader.ReadBoolean();
            TimeZoneOffset = reader.ReadInteger();
            USAType = reader.ReadShort();
            // This run of string fields, from LengthA to CylTypeName, is read consecutively with
            // no numeric values in between.
            LengthA = reader.ReadString();
            LengthB = reader.ReadString();
            CylName = reader.ReadString();
            CylMark = reader.ReadString();
            AltCylMark = reader.ReadString();
            USAMark = reader.ReadString();
            Colour = reader.ReadString();
            LockType = reader.ReadString();
            Side = reader.ReadString();
            CylTypeName = reader.ReadString();
            PIDCatalog = reader.ReadInteger();
            IDDelivery = reader.ReadInteger();
            IsComment = reader.ReadBoolean();
            ProgrammedModeA = reader.ReadShort();
            ProgrammedModeB = reader.ReadShort();
            Delivered = reader.ReadInteger();
            CompVersionA = reader.ReadInteger();
            CompVersionB = reader.ReadInteger();
            // Date stamps for the A and B sides are read as a pair, A first, and so are
            // ProgrammingDateA and ProgrammingDateB further down.
            BoardDateStampA = reader.ReadDateTime();
            BoardDateStampB = reader.ReadDateTime();
            HWGRIDA = reader.ReadInteger();
            HWGRIDB = reader.ReadInteger();
            HWUIDA = reader.ReadInteger();
            HWUIDB = reader.ReadInteger();
            ProgrammingDateA = reader.ReadDateTime();
            ProgrammingDateB = reader.ReadDateTime();
            InDoorPosition = reader.ReadInteger();
            CanModifyCyl = reader.ReadBoolean();
            // COptionsA and COptionsB are the only byte-array fields after the first three code
            // blocks, again read with ReadStringAsBytes.
            COptionsA = reader.ReadStringAsBytes();
            COptionsB = reader.ReadStringAsBytes();
            MarkCode = reader.ReadString();
            NumX = reader.ReadInteger();
            SideCode = reader.ReadString();
            Status = reader.ReadInteger();
            ReprogrammingNeededA = reader.ReadBoolean();
            ReprogrammingNeededB = reader.ReadBoolean();
            ITCode1 = reader.ReadInteger();
            ExtendedMemory = reader.ReadBoolean();
            // Firmware and product identifiers alternate per side: firmware A, product A, then
            // firmware B, product B.
            PIDFirmwareAHW = reader.ReadInteger();
            PIDElecProductAHW = reader.ReadInteger();
            PIDFirmwareBHW = reader.ReadInteger();
            PIDElecProductBHW = reader.ReadInteger();
            FuturePlanned = reader.ReadBoolean();
            // DeletedStatus is the last value read. Anything after it in the stream is left in the
            // reader for the caller.
            DeletedStatus = reader.ReadShort();
        }

    }
}
