/*
 * Reads version 1.0 of the SystemFreeInfo section. After the base class reads its common part,
 * Read takes twenty FreeField strings, then twenty FreeFieldHeader strings, then three integers
 * and a boolean. The stream carries no field names, so the assignments in Read must follow the
 * exact order in which the values appear. The properties are plain storage that only Read fills.
 */
using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsFreeInfo
{
    /// <summary>
    /// The attribute ties this class to SystemFreeInfo section version 1.0. A later version class
    /// could derive from it and read extra fields after calling this Read, as SystemProducts 1.1
    /// does with its own base.
    /// </summary>
    [SGUFISectionDataClass(Types.SGUFISectionType.SystemFreeInfo, 1, 0)]
    public class SGUFISectionSystemFreeInfo_1_0 : SGUFISectionData
    {
        #region Props

        /// <summary>
        /// FreeField1 to FreeField20 are filled by the first twenty ReadString calls, in numeric
        /// order.
        /// </summary>
        public string FreeField1 { get; set; }

        public string FreeField2 { get; set; }

        public string FreeField3 { get; set; }

        public string FreeField4 { get; set; }

        public string FreeField5 { get; set; }

        public string FreeField6 { get; set; }

        public string FreeField7 { get; set; }

        public string FreeField8 { get; set; }

        public string FreeField9 { get; set; }

        public string FreeField10 { get; set; }

        public string FreeField11 { get; set; }

        public string FreeField12 { get; set; }

        public string FreeField13 { get; set; }

        public string FreeField14 { get; set; }

        public string FreeField15 { get; set; }

        public string FreeField16 { get; set; }

        public string FreeField17 { get; set; }

        public string FreeField18 { get; set; }

        public string FreeField19 { get; set; }

        public string FreeField20 { get; set; }

        /// <summary>
        /// FreeFieldHeader1 to FreeFieldHeader20 come from the next twenty ReadString calls. A
        /// stream must therefore hold forty strings before the integer fields start.
        /// </summary>
        public string FreeFieldHeader1 { get; set; }

        public string FreeFieldHeader2 { get; set; }

        public string FreeFieldHeader3 { get; set; }

        public string FreeFieldHeader4 { get; set; }

        public string FreeFieldHeader5 { get; set; }

        public string FreeFieldHeader6 { get; set; }

        public string FreeFieldHeader7 { get; set; }

        public string FreeFieldHeader8 { get; set; }

        public string FreeFieldHeader9 { get; set; }

        public string FreeFieldHeader10 { get; set; }

        public string FreeFieldHeader11 { get; set; }

        public string FreeFieldHeader12 { get; set; }

        public string FreeFieldHeader13 { get; set; }

        public string FreeFieldHeader14 { get; set; }

        public string FreeFieldHeader15 { get; set; }

        public string FreeFieldHeader16 { get; set; }

        public string FreeFieldHeader17 { get; set; }

        public string FreeFieldHeader18 { get; set; }

        public string FreeFieldHeader19 { get; set; }

        public string FreeFieldHeader20 { get; set; }

        /// <summary>
        /// These four trailing properties are read in the same order in which they are declared
        /// here.
        /// </summary>
        public int FromVersion { get; set; }

        public int IDSystem { get; set; }

        public bool IsLastVersion { get; set; }

        public int ToVersion { get; set; }

        #endregion

        #region Constructor

        public SGUFISectionSystemFreeInfo_1_0() : base() { }

        #endregion

        #region Methods

        /// <summary>
        /// Calls base.Read first, so the reader is past the common section data before these fields
        /// are consumed. Reading these fields before that call would shift every value.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // With 1.0 passed, this check guards all of this version's fields. When it fails, Read
            // returns and every property keeps its default: null for the strings, 0 for the
            // integers and false for IsLastVersion.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // Forty ReadString calls follow in a fixed order. Inserting, removing or reordering
            // one of them misaligns every later value, including the integers and the boolean at
            // the end.
            this.FreeField1 = reader.ReadString();
            this.FreeField2 = reader.ReadString();
            this.FreeField3 = reader.ReadString();
            this.FreeField4 = reader.ReadString();
            this.FreeField5 = reader.ReadString();
            this.FreeField6 = reader.ReadString();
            this.FreeField7 = reader.ReadString();
            this.FreeField8 = reader.ReadString();
            this.FreeField9 = reader.ReadString();
            this.FreeField10 = reader.ReadString();
            this.FreeField11 = reader.ReadString();
            this.FreeField12 = reader.ReadString();
            this.FreeField13 = reader.ReadString();
            this.FreeField14 = reader.ReadString();
            this.FreeField15 = reader.ReadString();
            this.FreeField16 = reader.ReadString();
            this.FreeField17 = reader.ReadString();
            this.FreeField18 = reader.ReadString();
            this.FreeField19 = reader.ReadString();
            this.FreeField20 = reader.ReadString();
            this.FreeFieldHeader1 = reader.ReadString();
            this.FreeFieldHeader2 = reader.ReadString();
            this.FreeFieldHeader3 = reader.ReadString();
            this.FreeFieldHeader4 = reader.ReadString();
            this.FreeFieldHeader5 = reader.ReadString();
            this.FreeFieldHeader6 = reader.ReadString();
            this.FreeFieldHeader7 = reader.ReadString();
            this.FreeFieldHeader8 = reader.ReadString();
            this.FreeFieldHeader9 = reader.ReadString();
            this.FreeFieldHeader10 = reader.ReadString();
            this.FreeFieldHeader11 = reader.ReadString();
            this.FreeFieldHeader12 = reader.ReadString();
            this.FreeFieldHeader13 = reader.ReadString();
            this.FreeFieldHeader14 = reader.ReadString();
            this.FreeFieldHeader15 = reader.ReadString();
            this.FreeFieldHeader16 = reader.ReadString();
            this.FreeFieldHeader17 = reader.ReadString();
            this.FreeFieldHeader18 = reader.ReadString();
            this.FreeFieldHeader19 = reader.ReadString();
            this.FreeFieldHeader20 = reader.ReadString();
            // The tail mixes ReadInteger and ReadBoolean calls. Each call consumes its own kind of
            // value, so changing a type here changes what the reader takes from the stream for
            // this field and every later one.
            this.FromVersion = reader.ReadInteger();
            this.IDSystem = reader.ReadInteger();
            this.IsLastVersion = reader.ReadBoolean();
            this.ToVersion = reader.ReadInteger();
        }

        #endregion
    }
}
