/*
 * Reads MechanicalKeys section records through a chain of classes, one per format level 1.0 to
 * 1.5, and appends each finished record to the import context. Each level's Read calls base.Read
 * first, so fields come off the stream in level order: all 1.0 fields, then the 1.1 fields, and so
 * on up to 1.5. Before reading its own fields, each level asks CanReadMoreFields with its own
 * fixed version, and skips those fields when it returns false. Skipped fields keep their defaults:
 * 0 for numbers, false for bools, null for strings and default(DateTime) for dates. The version
 * argument is only passed down the chain to SGUFISectionData.Read.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using System;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalKeys
{
    /// <summary>
    /// The attribute ties this post-reader to the MechanicalKeys section type, separate from the
    /// data classes below.
    /// </summary>
    [SGUFISectionPostReaderClass(ElvoTor.FileFormats.SGUFIEngine.Types.SGUFISectionType.MechanicalKeys)]
    public class SGUFIMechanicalKeyPostReader : ISGUFISectionPostReader
    {
        public SGUFIMechanicalKeyPostReader() { }

        public void PostRead(SGUFIImportContext importContext, dynamic mechanicalKeyData, int index)
        {
            // The call binds at runtime on the dynamic record, and each call appends with no check
            // for duplicates.
            importContext.Data.MechanicalKeys.Add(mechanicalKeyData);
        }
    }


    /// <summary>
    /// This is the deepest level, so it is the only one that reads every field from 1.0 through
    /// 1.5.
    /// </summary>
    [SGUFISectionDataClass(ElvoTor.FileFormats.SGUFIEngine.Types.SGUFISectionType.MechanicalKeys, 1, 5)]
    public class SGUFISectionMechanicalKeys_1_5 : SGUFISectionMechanicalKeys_1_4
    {
        public int IKNTransID { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // If the 1.5 check returns false, IKNTransID stays 0 and no integer is read for it.
            if (!base.CanReadMoreFields(new SGUFIVersion(1, 5)))
                return;
            this.IKNTransID = reader.ReadInteger();
        }
    }


    [SGUFISectionDataClass(SGUFISectionType.MechanicalKeys, 1, 4)]
    public class SGUFISectionMechanicalKeys_1_4 : SGUFISectionMechanicalKeys_1_3
    {
        public short StatusKey { get; set; }

        /// <summary>
        /// It runs after the 1.3 fields have been read, so StatusKey is read from the stream
        /// directly after DestOrder.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            if (!base.CanReadMoreFields(new SGUFIVersion(1, 4)))
                return;
            this.StatusKey = reader.ReadShort();
        }
    }

    [SGUFISectionDataClass(ElvoTor.FileFormats.SGUFIEngine.Types.SGUFISectionType.MechanicalKeys, 1, 3)]
    public class SGUFISectionMechanicalKeys_1_3 : SGUFISectionMechanicalKeys_1_2
    {
        public string DestOrder { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // If this check returns false, DestOrder stays null and no string is read for it.
            if (!base.CanReadMoreFields(new SGUFIVersion(1, 3)))
                return;
            this.DestOrder = reader.ReadString();
        }
    }

    [SGUFISectionDataClass(ElvoTor.FileFormats.SGUFIEngine.Types.SGUFISectionType.MechanicalKeys, 1, 2)]
    public class SGUFISectionMechanicalKeys_1_2 : SGUFISectionMechanicalKeys_1_1
    {
        public bool Reserved { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            if (!base.CanReadMoreFields(new SGUFIVersion(1, 2)))
                return;
            // This bool is read only to keep the stream aligned for the fields of the levels above
            // it.
            this.Reserved = reader.ReadBoolean();
        }
    }

    [SGUFISectionDataClass(ElvoTor.FileFormats.SGUFIEngine.Types.SGUFISectionType.MechanicalKeys, 1, 1)]
    public class SGUFISectionMechanicalKeys_1_1 : SGUFISectionMechanicalKeys_1_0
    {
        public int IDPersonMissingKey { get; set; }
        public DateTime DateMissingKey { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // The two 1.1 fields are read as a pair. If the check returns false, both keep their
            // defaults: IDPersonMissingKey is 0 and DateMissingKey is default(DateTime).
            if (!base.CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;
            this.IDPersonMissingKey = reader.ReadInteger();
            this.DateMissingKey = reader.ReadDateTime();
        }
    }

    /// <summary>
    /// This is the base of the chain, and it derives directly from SGUFISectionData.
    /// </summary>
    [SGUFISectionDataClass(ElvoTor.FileFormats.SGUFIEngine.Types.SGUFISectionType.MechanicalKeys, 1, 0)]
    public class SGUFISectionMechanicalKeys_1_0 : SGUFISectionData
    {
        public string AddInfo { get; set; }
        public string AltKeyMark { get; set; }
        public int Flags { get; set; }
        public int FromVersion { get; set; }
        public int IDDelivery { get; set; }
        public int IDMechKey { get; set; }
        public int IDOrder { get; set; }
        public int IDSystem { get; set; }
        public bool IsComment { get; set; }
        public bool IsLastVersion { get; set; }
        public string IUID { get; set; }
        public string KeyMark { get; set; }
        public string KeyName { get; set; }
        public bool Locked { get; set; }
        public bool Pickmarked { get; set; }
        public string MarkCod { get; set; }
        public bool Missing { get; set; }
        public int PID { get; set; }
        public int PIDCatalog { get; set; }
        public int PIDConfig { get; set; }
        public int PIDMechPos { get; set; }
        public int PIDProduct { get; set; }
        public int Position { get; set; }
        public string Remarks { get; set; }
        public short State { get; set; }
        public int ToVersion { get; set; }
        public int ITCode1 { get; set; }
        public string Department { get; set; }
        public bool FuturePlanned { get; set; }
        public short DeletedStatus { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // SGUFISectionData reads its part of the record first, so these fields come after
            // whatever it reads.
            base.Read(reader, version);
            if (!base.CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;
            // The order of these 30 reads must match the byte order in the stream. Moving, adding
            // or removing one read shifts every later field, including the fields read by levels
            // 1.1 through 1.5.
            this.AddInfo = reader.ReadString();
            this.AltKeyMark = reader.ReadString();
            this.Flags = reader.ReadInteger();
            this.FromVersion = reader.ReadInteger();
            this.IDDelivery = reader.ReadInteger();
            this.IDMechKey = reader.ReadInteger();
            this.IDOrder = reader.ReadInteger();
            this.IDSystem = reader.ReadInteger();
            this.IsComment = reader.ReadBoolean();
            this.IsLastVersion = reader.ReadBoolean();
            this.IUID = reader.ReadString();
            this.KeyMark = reader.ReadString();
            this.KeyName = reader.ReadString();
            this.Locked = reader.ReadBoolean();
            this.Pickmarked = reader.ReadBoolean();
            this.MarkCod = reader.ReadString();
            this.Missing = reader.ReadBoolean();
            this.PID = reader.ReadInteger();
            this.PIDCatalog = reader.ReadInteger();
            this.PIDConfig = reader.ReadInteger();
            this.PIDMechPos = reader.ReadInteger();
            this.PIDProduct = reader.ReadInteger();
            this.Position = reader.ReadInteger();
            this.Remarks = reader.ReadString();
            this.State = reader.ReadShort();
            this.ToVersion = reader.ReadInteger();
            this.ITCode1 = reader.ReadInteger();
            this.Department = reader.ReadString();
            this.FuturePlanned = reader.ReadBoolean();
            this.DeletedStatus = reader.ReadShort();
        }
    }
}
