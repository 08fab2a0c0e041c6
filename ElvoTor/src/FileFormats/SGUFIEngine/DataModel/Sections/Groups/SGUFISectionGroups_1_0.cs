/*
 * Reads one record of the Groups section in format version 1.0 from a custom stream reader into
 * plain properties. The attribute registers the class for section type Groups at version 1, 0.
 * Read first lets the base class consume its own part of the record, then asks CanReadMoreFields
 * whether the 1.0 fields may follow, and only then reads them in one fixed sequence.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 0)]
    public class SGUFISectionGroups_1_0 : SGUFISectionData
    {
        public SGUFISectionGroups_1_0() : base()
        {
        }

        public int IDSystem { get; set; }
        public int GroupPosition { get; set; }
        public int ElecQty { get; set; }
        public int Flags { get; set; }
        public int FirstXBlock { get; set; }
        public int LastXBlock { get; set; }
        public int ITCode1 { get; set; }
        public int ITCode2 { get; set; }
        public int NextITElec { get; set; }
        public bool Locked { get; set; }
        public string IUID { get; set; }
        public int PIDMechPos { get; set; }
        public int PID { get; set; }
        public int ElecOrder { get; set; }
        public int ElecDelivered { get; set; }
        public int IDGroup { get; set; }
        public bool IsLastVersion { get; set; }
        public int FromVersion { get; set; }
        public int ToVersion { get; set; }
        public bool Pickmarked { get; set; }
        public int HWGRID { get; set; }
        public int NumDoorsOpen { get; set; }
        public string AddInfo { get; set; }
        public bool IsComment { get; set; }
        public string GroupName { get; set; }
        public int ElecKeyCommentLines { get; set; }
        public int MissingKeys { get; set; }
        public short DeletedStatus { get; set; }

        /// <summary>
        /// Fills the properties by reading integers, booleans, strings and one short in a fixed
        /// order that has to match the record layout in the stream.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base part comes first, because the group fields follow it in the stream.
            base.Read(reader, version);

            // If this check fails, Read returns after the base fields, and every group property
            // keeps its default value: 0, false or null.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // Each read takes the next value, so moving, adding or removing any read below changes
            // which value lands in every later property.
            IDSystem = reader.ReadInteger();
            GroupPosition = reader.ReadInteger();
            ElecQty = reader.ReadInteger();
            Flags = reader.ReadInteger();
            FirstXBlock = reader.ReadInteger();
            LastXBlock = reader.ReadInteger();
            ITCode1 = reader.ReadInteger();
            ITCode2 = reader.ReadInteger();
            NextITElec = reader.ReadInteger();
            Locked = reader.ReadBoolean();
            IUID = reader.ReadString();
            PIDMechPos = reader.ReadInteger();
            PID = reader.ReadInteger();
            ElecOrder = reader.ReadInteger();
            ElecDelivered = reader.ReadInteger();
            IDGroup = reader.ReadInteger();
            IsLastVersion = reader.ReadBoolean();
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            Pickmarked = reader.ReadBoolean();
            HWGRID = reader.ReadInteger();
            NumDoorsOpen = reader.ReadInteger();
            AddInfo = reader.ReadString();
            IsComment = reader.ReadBoolean();
            GroupName = reader.ReadString();
            ElecKeyCommentLines = reader.ReadInteger();
            MissingKeys = reader.ReadInteger();
            // DeletedStatus is the only 16-bit value in the record and the last one read.
            DeletedStatus = reader.ReadShort();

        }
    }
}
