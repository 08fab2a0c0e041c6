namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;

using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

/// <summary>
/// Maps the Firmwares section, format version 1.0, to this class. Each field is read in one fixed
/// sequence from the stream.
/// </summary>
[SGUFISectionDataClass(SGUFISectionType.Firmwares, 1, 0)]
public class SGUFISectionFirmwares_1_0 : SGUFISectionData
{
    public int PID { get; set; }
    
    /// <summary>Typ firmwaru (Reader, ..., KH-03).</summary>
    public short FirmType { get; set; }
    
    /// <summary>Jmeno souboru firmwaru</summary>
    public string FileName { get; set; }
    
    /// <summary>Jmeno firmwaru.</summary>
    public string Firmware { get; set; }
    
    /// <summary>Datum z importu firmwaru.</summary>
    public DateTime Import { get; set; }

    /// <summary>Typ elementu pro ktery je firmware (CTec, ..., KH-03, Protocol)</summary>
    public int AACode { get; set; }

    /// <summary>Kod elektroniky</summary>
    public short ElementType { get; set; }

    /// <summary>Hlavni doplnek zarizeni.</summary>
    public short PrimaryOptions { get; set; }

    /// <summary>Majoroví verze.</summary>
    public int MajorVersion { get; set; }

    /// <summary>Minorovi verze.</summary>
    public int MinorVersion { get; set; }

    /// <summary>Periferni zarizeni: KSill.</summary>
    public bool KSill { get; set; }

    /// <summary>Periferni zarizeni: Quartz.</summary>
    public bool Quartz { get; set; }

    /// <summary>Periferni zarizeni: External List.</summary>
    public bool ExternalList { get; set; }

    /// <summary>Periferni zarizeni: LCD.</summary>
    public bool LCD { get; set; }

    /// <summary>Periferni zarizeni: Buzzer; Peripherals.</summary>
    public bool Buzzer { get; set; }

    /// <summary>Periferni zarizeni: Led and Buzzer.</summary>
    public bool LedAndBuzzer { get; set; }

    /// <summary>Periferni zarizeni: No Security.</summary>
    public bool NoSecurity { get; set; }

    /// <summary>Periferni zarizeni: Revision B.</summary>
    public bool RevisionB { get; set; }

    /// <summary>Periferni zarizeni: Quartz is Not Used.</summary>
    public bool QuartzNotUsed { get; set; }

    /// <summary>Jedna se o testovací verzi nikoliv ostrou verzi.</summary>
    public bool TestVersion { get; set; }

    /// <summary>Soubor neni urcen k distribuci. Plati pro atypicke firmware.</summary>   
    public bool Unreleased { get; set; }

    /// <summary>Datum vytvoreni.</summary>
    public DateTime Creation { get; set; }

    /// <summary>Firmware je oznaceny jako smazany.</summary>
    public bool Deleted { get; set; }

    /// <summary>Nějaká poznámka.</summary>
    public string AddInfo { get; set; }

    /// <summary>Napájení 5V (false) nebo 6V (true).</summary>
    public bool Volts6 { get; set; }

    /// <summary>FCode.</summary>
    public short FCode { get; set; }

    /// <summary>Flags.</summary>
    public int Flags { get; set; }

    /// <summary>Jmeno firmwaru celé.</summary>
    public string FirmName { get; set; }

    /// <summary>Flavour code.</summary>
    public int FlavCode { get; set; }

    /// <summary>Razitko verze.</summary>
    public DateTime VersionStamp { get; set; }

    /// <summary>Firmware se pouziva ve starsi verzi ulozen.</summary>
    public bool Used { get; set; }

    public short CreationMode { get; set; }

    /// <summary>
    /// Reads a firmware record. Every value after the base header is positional, so the order of
    /// the reads below is the file layout. Reordering, inserting or removing a read shifts every
    /// later field and corrupts the whole record.
    /// </summary>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        // The base class must consume its own part of the stream first. Only after it has done so
        // is the reader positioned at PID.
        base.Read(reader, version);

        // If the section cannot supply fields of version 1.0, the method stops here and every
        // property keeps its default value (0, false, null or DateTime.MinValue).
        if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
        {
            return;
        }

        // From here on, each read must match the writer's type and width. For example, a short
        // read as an integer would take two extra bytes from the next field.
        PID = reader.ReadInteger();
        FirmType = reader.ReadShort();
        FileName = reader.ReadString();
        Firmware = reader.ReadString();
        Import = reader.ReadDateTime();
        AACode = reader.ReadInteger();
        ElementType = reader.ReadShort();
        PrimaryOptions = reader.ReadShort();
        MajorVersion = reader.ReadInteger();
        MinorVersion = reader.ReadInteger();
        // The eleven peripheral and option flags follow as consecutive booleans, in the same order
        // as the properties are declared.
        KSill = reader.ReadBoolean();
        Quartz = reader.ReadBoolean();
        ExternalList = reader.ReadBoolean();
        LCD = reader.ReadBoolean();
        Buzzer = reader.ReadBoolean();
        LedAndBuzzer = reader.ReadBoolean();
        NoSecurity = reader.ReadBoolean();
        RevisionB = reader.ReadBoolean();
        QuartzNotUsed = reader.ReadBoolean();
        TestVersion = reader.ReadBoolean();
        Unreleased = reader.ReadBoolean();
        Creation = reader.ReadDateTime();
        Deleted = reader.ReadBoolean();
        AddInfo = reader.ReadString();
        Volts6 = reader.ReadBoolean();
        FCode = reader.ReadShort();
        Flags = reader.ReadInteger();
        FirmName = reader.ReadString();
        // FlavCode is declared as int but takes its value from a short read, so only the short
        // range reaches it.
        FlavCode = reader.ReadShort();
        VersionStamp = reader.ReadDateTime();
        Used = reader.ReadBoolean();
        // CreationMode is the last field of version 1.0. Fields of any later version would have to
        // be read after it.
        CreationMode = reader.ReadShort();
    }
}
