/*
 * Holds the first version of the electronic products section and fills it from a stream reader in
 * one fixed sequence of integers, shorts, booleans, strings, byte arrays and a date. Later
 * versions derive from this class and read their extra fields after it, so the order here fixes
 * where every newer field starts.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 0)]
public class SGUFISectionElectronicProducts_1_0 : SGUFISectionData
{
    public int PID { get; set; }

    public string Productname { get; set; }

    public int ProductNo { get; set; }

    public int ProductVersion { get; set; }

    public short FCode { get; set; }

    public short BoardNo { get; set; }

    public short BoardVersion { get; set; }

    public int PIDFirmware { get; set; }

    public int Flags { get; set; }

    public byte[] AAOptions { get; set; }

    public byte[] COptions { get; set; }

    public int FreeMem { get; set; }

    public string AddInfo { get; set; }

    public bool Deleted { get; set; }

    public bool Used { get; set; }

    public DateTime Creation { get; set; }

    public bool Native { get; set; }

    public int LSLoak { get; set; }

    public int LSLouk { get; set; }

    public int LSNat { get; set; }

    public int LSFat { get; set; }

    public int LSATBuf { get; set; }

    public bool Quartz { get; set; }

    public int PIDLoader { get; set; }

    public bool ExtendedMemory { get; set; }

    public short CreationMode { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        // If the gate for version 1.0 fails, every property stays at its default, so Productname,
        // AddInfo, IUID-free strings like these and the two option arrays stay null.
        if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
        {
            return;
        }
        // Each read advances the stream, so inserting, removing or reordering a read shifts all
        // later fields, including those of every derived version.
        PID = reader.ReadInteger();
        Productname = reader.ReadString();
        ProductNo = reader.ReadInteger();
        ProductVersion = reader.ReadInteger();
        FCode = reader.ReadShort();
        BoardNo = reader.ReadShort();
        BoardVersion = reader.ReadShort();
        PIDFirmware = reader.ReadInteger();
        Flags = reader.ReadInteger();
        // Both option fields come from ReadStringAsBytes and are kept as byte arrays rather than
        // strings.
        AAOptions = reader.ReadStringAsBytes();
        COptions = reader.ReadStringAsBytes();
        FreeMem = reader.ReadInteger();
        AddInfo = reader.ReadString();
        Deleted = reader.ReadBoolean();
        Used = reader.ReadBoolean();
        Creation = reader.ReadDateTime();
        Native = reader.ReadBoolean();
        LSLoak = reader.ReadInteger();
        LSLouk = reader.ReadInteger();
        LSNat = reader.ReadInteger();
        LSFat = reader.ReadInteger();
        LSATBuf = reader.ReadInteger();
        Quartz = reader.ReadBoolean();
        PIDLoader = reader.ReadInteger();
        ExtendedMemory = reader.ReadBoolean();
        CreationMode = reader.ReadShort();
    }
}
