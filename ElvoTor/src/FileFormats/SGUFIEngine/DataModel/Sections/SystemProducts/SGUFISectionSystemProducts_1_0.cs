/*
 * Holds one SystemProducts record at version 1.0 and fills it from the stream in Read. Read takes
 * 39 values in a fixed order: identifiers, seven Field strings, prices, flag and type values,
 * catalog details, seven FieldName strings and version bounds. It first lets SGUFISectionData.Read
 * consume its part, then stops if CanReadMoreFields returns false for 1.0. Each property is set by
 * exactly one reader call of the matching type, so the order of the calls is the stream layout.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemProducts;

[SGUFISectionDataClass(SGUFISectionType.SystemProducts, 1, 0)]
public class SGUFISectionSystemProducts_1_0 : SGUFISectionData
{
    public string IUID { get; set; }

    public int IDSystem { get; set; }

    public int PIDCatalog { get; set; }

    public int PIDFather { get; set; }

    public int PIDConfig { get; set; }

    public int ConfigPosition { get; set; }

    public string Field1 { get; set; }

    public string Field2 { get; set; }

    public string Field3 { get; set; }

    public string Field4 { get; set; }

    public string Field5 { get; set; }

    public string Field6 { get; set; }

    public string Field7 { get; set; }

    public double FactoryPrice { get; set; }

    public double CustomerPrice { get; set; }

    public bool IsCliq { get; set; }

    public int Flags { get; set; }

    public int CliqNumber { get; set; }

    public short CylCliqType { get; set; }

    public bool HasTimer { get; set; }

    public short ConfigStatus { get; set; }

    public short ElementType { get; set; }

    public int PIDElement { get; set; }

    public double Qty { get; set; }

    public string IDCatalog { get; set; }

    public string Family { get; set; }

    public string ProductName { get; set; }

    public string Reference { get; set; }

    public short ConfigType { get; set; }

    public string FieldName1 { get; set; }

    public string FieldName2 { get; set; }

    public string FieldName3 { get; set; }

    public string FieldName4 { get; set; }

    public string FieldName5 { get; set; }

    public string FieldName6 { get; set; }

    public string FieldName7 { get; set; }

    public bool IsLastVersion { get; set; }

    public int FromVersion { get; set; }

    public int ToVersion { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        // The base section data comes before this record's fields, so it must be read first.
        base.Read(reader, version);

        // If CanReadMoreFields returns false, every property keeps its default: null strings, zero
        // numbers and false flags.
        if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
        {
            return;
        }

        // Nothing here skips ahead, so inserting, dropping or reordering a call shifts every value
        // after it.
        IUID = reader.ReadString();
        IDSystem = reader.ReadInteger();
        PIDCatalog = reader.ReadInteger();
        PIDFather = reader.ReadInteger();
        PIDConfig = reader.ReadInteger();
        ConfigPosition = reader.ReadInteger();
        // Field1 to Field7 are read as a block of seven strings; FieldName1 to FieldName7 come
        // much later, after ConfigType.
        Field1 = reader.ReadString();
        Field2 = reader.ReadString();
        Field3 = reader.ReadString();
        Field4 = reader.ReadString();
        Field5 = reader.ReadString();
        Field6 = reader.ReadString();
        Field7 = reader.ReadString();
        // FactoryPrice, CustomerPrice and Qty are the only doubles in the record.
        FactoryPrice = reader.ReadDouble();
        CustomerPrice = reader.ReadDouble();
        IsCliq = reader.ReadBoolean();
        Flags = reader.ReadInteger();
        CliqNumber = reader.ReadInteger();
        // CylCliqType, ConfigStatus, ElementType and ConfigType are the record's four short
        // fields.
        CylCliqType = reader.ReadShort();
        HasTimer = reader.ReadBoolean();
        ConfigStatus = reader.ReadShort();
        ElementType = reader.ReadShort();
        PIDElement = reader.ReadInteger();
        Qty = reader.ReadDouble();
        IDCatalog = reader.ReadString();
        Family = reader.ReadString();
        ProductName = reader.ReadString();
        Reference = reader.ReadString();
        ConfigType = reader.ReadShort();
        FieldName1 = reader.ReadString();
        FieldName2 = reader.ReadString();
        FieldName3 = reader.ReadString();
        FieldName4 = reader.ReadString();
        FieldName5 = reader.ReadString();
        FieldName6 = reader.ReadString();
        FieldName7 = reader.ReadString();
        // The record ends with IsLastVersion and the FromVersion and ToVersion integers.
        IsLastVersion = reader.ReadBoolean();
        FromVersion = reader.ReadInteger();
        ToVersion = reader.ReadInteger();
    }
}
