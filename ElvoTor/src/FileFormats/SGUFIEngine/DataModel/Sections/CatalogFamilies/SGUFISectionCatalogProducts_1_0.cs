/*
 * Reads one catalog product record from an SGUFI stream into plain properties. Read lets the
 * SGUFISectionData base consume its part of the stream first. If the version check then passes, it
 * pulls twenty values in a fixed order that must match the stream layout byte for byte.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    /// <summary>
    /// The attribute arguments tie this class to the CatalogProducts section at version 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.CatalogProducts, 1, 0)]
    public class SGUFISectionCatalogProducts_1_0 : SGUFISectionData
    {
        #region Constructor

        public SGUFISectionCatalogProducts_1_0()
        {

        }

        #endregion

        #region Properties 

        public int PIDCatalog { get; set; }

        public int PID { get; set; }

        public int PIDFather { get; set; }

        public int ProductPosition { get; set; }

        public string Reference { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// Filled by ReadStringAsBytes, so the value is stored in the stream like a string but
        /// exposed here as raw bytes.
        /// </summary>
        public byte[] Image { get; set; }

        public bool UserCreated { get; set; }

        public string FieldName1 { get; set; }

        public string FieldName2 { get; set; }

        public string FieldName3 { get; set; }

        public string FieldName4 { get; set; }

        public string FieldName5 { get; set; }

        public string FieldName6 { get; set; }

        public string FieldName7 { get; set; }

        public string Description { get; set; }

        public int ChildConfigs { get; set; }

        public short ProductType { get; set; }

        public int Flags { get; set; }

        public short ProductStatus { get; set; }

        #endregion

        #region Privates Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base must read first because its data sits in the stream ahead of these fields;
            // moving this call would misalign every value below.
            base.Read(reader, version);
            // When CanReadMoreFields returns false for 1.0, Read stops here and all twenty
            // properties keep their defaults: 0, null or false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0))) return;

            // Each call advances the reader by the width of its type. Swapping ProductType (short)
            // and Flags (int), for example, would shift the offsets and corrupt every later value.
            this.PIDCatalog = reader.ReadInteger();
            this.PID = reader.ReadInteger();
            this.PIDFather = reader.ReadInteger();
            this.ProductPosition = reader.ReadInteger();
            this.Reference = reader.ReadString();
            this.ProductName = reader.ReadString();
            this.Image = reader.ReadStringAsBytes();
            this.UserCreated = reader.ReadBoolean();
            this.FieldName1 = reader.ReadString();
            this.FieldName2 = reader.ReadString();
            this.FieldName3 = reader.ReadString();
            this.FieldName4 = reader.ReadString();
            this.FieldName5 = reader.ReadString();
            this.FieldName6 = reader.ReadString();
            this.FieldName7 = reader.ReadString();
            this.Description = reader.ReadString();
            this.ChildConfigs = reader.ReadInteger();
            this.ProductType = reader.ReadShort();
            this.Flags = reader.ReadInteger();
            // ProductStatus is the last value this version consumes, and the reader is left just
            // after it.
            this.ProductStatus = reader.ReadShort();
        }

        #endregion
    }
}
