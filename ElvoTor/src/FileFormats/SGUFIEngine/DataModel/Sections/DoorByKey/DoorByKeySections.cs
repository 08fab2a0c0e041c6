/*
 * Defines record readers and post-read hooks for two SGUFI sections, Accesses and DoorByKey. For
 * each section, one data class reads the fields after SGUFISectionData.Read. A subclass registered
 * for a later version calls that Read, then checks its own version gate without reading any
 * further values. Each section's post-reader takes a finished record and appends it to the
 * matching list on the import context's Data.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByKey
{
    using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    /// <summary>
    /// The attribute links this hook to the Accesses section type.
    /// </summary>
    [SGUFISectionPostReaderClass(SGUFISectionType.Accesses)]
    public class SGUFIAccessesPostReader : ISGUFISectionPostReader
    {
        public SGUFIAccessesPostReader()
        {
        }

        public void PostRead(SGUFIImportContext importContext, dynamic accessesData, int index)
        {
            // Because accessesData is dynamic, Add is bound at runtime, so a record whose runtime
            // type does not fit the list surfaces as a runtime binder error, not a compile error.
            importContext.Data.Accesses.Add(accessesData);
        }
    }

    /// <summary>
    /// Registered for Accesses 1.1 but consumes exactly the same stream layout as 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Accesses, 1, 1)]
    public class SGUFISectionAccesses_1_1 : SGUFISectionAccesses_1_0
    {

        public SGUFISectionAccesses_1_1()
        {

        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Read ends here whether the gate passes or not, so a 1.1 record carries no fields
            // beyond the 1.0 set.
            if (!this.CanReadMoreFields(new SGUFIVersion(1, 1))) return;
        }
    }

    [SGUFISectionDataClass(SGUFISectionType.Accesses, 1, 0)]
    public class SGUFISectionAccesses_1_0 : SGUFISectionData
    {
        #region Constructor

        public SGUFISectionAccesses_1_0()
        {

        }

        #endregion

        #region Properties 

        public short ElementType { get; set; }

        public int FromVersion { get; set; }

        public int IDSystem { get; set; }

        public bool IsLastVersion { get; set; }

        public int PIDElement { get; set; }

        public int PIDParent { get; set; }

        public int ToVersion { get; set; }

        /// <summary>
        /// Read with ReadStringAsBytes, so X arrives as a string-shaped value and is kept as raw
        /// bytes.
        /// </summary>
        public byte[] X { get; set; }

        public int XBlock { get; set; }

        #endregion

        #region Privates Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Base fields precede these in the stream, so this call must come first.
            base.Read(reader, version);
            // If the 1.0 gate fails, all nine properties stay at their defaults.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0))) return;

            // The order is fixed by the layout: a short, two ints, a bool, three ints, the byte
            // value, then an int. Reordering these lines misreads every following field.
            this.ElementType = reader.ReadShort();
            this.FromVersion = reader.ReadInteger();
            this.IDSystem = reader.ReadInteger();
            this.IsLastVersion = reader.ReadBoolean();
            this.PIDElement = reader.ReadInteger();
            this.PIDParent = reader.ReadInteger();
            this.ToVersion = reader.ReadInteger();
            this.X = reader.ReadStringAsBytes();
            this.XBlock = reader.ReadInteger();
        }

        #endregion
    }

    [SGUFISectionPostReaderClass(SGUFISectionType.DoorByKey)]
    public class SGUFIDoorByKeyPostReader : ISGUFISectionPostReader
    {
        public SGUFIDoorByKeyPostReader()
        {

        }

        public void PostRead(SGUFIImportContext importContext, dynamic doorByKeyData, int index)
        {
            // Appends the finished record to Data.DoorByKey, with the same runtime binding as the
            // Accesses hook.
            importContext.Data.DoorByKey.Add(doorByKeyData);
        }
    }

    /// <summary>
    /// Registered for DoorByKey 1.2 and built on 1.1, but it adds no fields of its own.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.DoorByKey, 1, 2)]
    public class SGUFISectionDoorByKeys_1_2 : SGUFISectionDoorByKeys_1_1
    {
        public SGUFISectionDoorByKeys_1_2()
        {

        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Read ends here either way, so a 1.2 record holds only the 1.1 fields.
            if (!this.CanReadMoreFields(new SGUFIVersion(1, 0))) return;
        }
    }

    /// <summary>
    /// Derives straight from SGUFISectionData, so its Read is the first to read DoorByKey fields,
    /// and its gate is 1.1, not 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.DoorByKey, 1, 1)]
    public class SGUFISectionDoorByKeys_1_1 : SGUFISectionData
    {
        #region Constructor

        public SGUFISectionDoorByKeys_1_1()
        {

        }

        #endregion

        #region Properties 

        public int IDSystem { get; set; }

        public int PIDKey { get; set; }

        public short TypeKey { get; set; }

        public int XBlock { get; set; }

        public byte[] X { get; set; }

        public bool IsLastVersion { get; set; }

        public int FromVersion { get; set; }

        public int ToVersion { get; set; }


        #endregion

        #region Privates Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // When the 1.1 gate fails, the eight properties keep their defaults and nothing more
            // is read from the stream.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1))) return;

            // Reads follow the layout order: two ints, a short, an int, the byte value, a bool,
            // then two ints.
            this.IDSystem = reader.ReadInteger();
            this.PIDKey = reader.ReadInteger();
            this.TypeKey = reader.ReadShort();
            this.XBlock = reader.ReadInteger();
            this.X = reader.ReadStringAsBytes();
            this.IsLastVersion = reader.ReadBoolean();
            this.FromVersion = reader.ReadInteger();
            this.ToVersion = reader.ReadInteger();
        }

        #endregion
    }
}
