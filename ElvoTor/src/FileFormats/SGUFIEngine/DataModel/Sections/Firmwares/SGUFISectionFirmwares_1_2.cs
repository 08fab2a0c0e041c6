/*
 * Reads a version 1.2 Firmwares section as one flat sequence of fields, after the base class's
 * Read. The class inherits directly from SGUFISectionData rather than from the 1.0 or 1.1 classes.
 * It therefore declares and reads the 1.0 fields itself, and then reads the fields added in 1.2.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;

[SGUFISectionDataClass(SGUFISectionType.Firmwares, 1, 2)]
public class SGUFISectionFirmwares_1_2 : SGUFISectionData
{
    #region Firmwares_1_0
    /// <summary>
    /// This region repeats the 1.0 field set because no Firmwares base class supplies it here.
    /// </summary>
    public int PID { get; set; }
    public short FirmType { get; set; }
    public string FileName { get; set; }
    public byte[] Firmware { get; set; }
    public DateTime Import { get; set; }
    public int AACode { get; set; }
    public short ElementType { get; set; }
    public short PrimaryOptions { get; set; }
    public int MajorVersion { get; set; }
    public int MinorVersion { get; set; }
    public bool KSill { get; set; }
    public bool Quartz { get; set; }
    public bool ExternalList { get; set; }
    public bool LCD { get; set; }
    public bool Buzzer { get; set; }
    public bool NoSecurity { get; set; }
    public bool RevisionB { get; set; }
    public bool Unreleased { get; set; }
    public DateTime Creation { get; set; }
    public bool Deleted { get; set; }
    public string AddInfo { get; set; }
    #endregion

    #region Firmwares_1_2
    public bool Volts6 { get; set; }
    public short FCode { get; set; }
    public int Flags { get; set; }
    public string FirmName { get; set; }
    public int FlavCode { get; set; }
    public int VersionStamp { get; set; }
    public bool Used { get; set; }
    public short CreationMode { get; set; }
    /// <summary>
    /// This repeats the 1.1 InternalName, but in the 1.2 layout it is read late, after
    /// CreationMode, instead of straight after AddInfo.
    /// </summary>
    public string InternalName { get; set; }
    public bool StaticReader { get; set; }
    public bool ProductionOptionsUsed { get; set; }
    public int ProductionOptions { get; set; }
    public bool LED { get; set; }
    public bool MultipleLED { get; set; }
    #endregion

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        // When this check fails, every property keeps its default: 0, false, null or
        // DateTime.MinValue.
        if (!CanReadMoreFields(new(1, 2))) return;

        // Each read starts where the previous one ended, so these calls must stay in stream order.
        // Inserting, removing or reordering one shifts every later value.
        PID = reader.ReadInteger();
        FirmType = reader.ReadShort();
        FileName = reader.ReadString();
        // This uses ReadStringAsBytes rather than ReadString, so the firmware payload is kept as a
        // byte array instead of text.
        Firmware = reader.ReadStringAsBytes();
        Import = reader.ReadDateTime();
        AACode = reader.ReadInteger();
        ElementType = reader.ReadShort();
        PrimaryOptions = reader.ReadShort();
        MajorVersion = reader.ReadInteger();
        MinorVersion = reader.ReadInteger();
        KSill = reader.ReadBoolean();
        Quartz = reader.ReadBoolean();
        ExternalList = reader.ReadBoolean();
        LCD = reader.ReadBoolean();
        Buzzer = reader.ReadBoolean();
        NoSecurity = reader.ReadBoolean();
        RevisionB = reader.ReadBoolean();
        Unreleased = reader.ReadBoolean();
        Creation = reader.ReadDateTime();
        Deleted = reader.ReadBoolean();
        AddInfo = reader.ReadString();
        // The fields read from here onward are the ones added in 1.2, all stored after AddInfo.
        Volts6 = reader.ReadBoolean();
        FCode = reader.ReadShort();
        Flags = reader.ReadInteger();
        FirmName = reader.ReadString();
        FlavCode = reader.ReadInteger();
        VersionStamp = reader.ReadInteger();
        Used = reader.ReadBoolean();
        CreationMode = reader.ReadShort();
        InternalName = reader.ReadString();
        StaticReader = reader.ReadBoolean();
        ProductionOptionsUsed = reader.ReadBoolean();
        ProductionOptions = reader.ReadInteger();
        LED = reader.ReadBoolean();
        MultipleLED = reader.ReadBoolean();
    }
}
