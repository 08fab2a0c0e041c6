/*
 * Reads one CylGroups section record in format version 1.2, which is the version 1.1 field
 * sequence followed by one more integer. Read takes the same path: the base class reads first,
 * CanReadMoreFields decides whether the body follows, and then twenty-one values are read in order
 * into the public properties.
 */
using System;
using System.Data.SqlTypes;

using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylGroups
{
    /// <summary>
    /// Tags this class with section type CylGroups and version numbers 1 and 2. It does not derive
    /// from the 1.1 class, so the shared fields are declared and read again here.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.CylGroups, 1, 2)]
    public class SGUFISectionCylGroups_1_2 : SGUFISectionData
    {
        public SGUFISectionCylGroups_1_2()
        {
        }

        public string IUID { get; set; }
        public int PID { get; set; }
        public int IDSystem { get; set; }
        public int IDCylGroup { get; set; }
        public int HWGRID { get; set; }
        public int Flags { get; set; }
        public int XBlock { get; set; }
        public bool Locked { get; set; }
        public string AddInfo { get; set; }
        public int CylOrdered { get; set; }
        public bool PickMarked { get; set; }
        public bool IsComment { get; set; }
        public int CylDelivered { get; set; }
        public string CylGroupName { get; set; }
        public string CylGroupShortName { get; set; }
        public int CylQty { get; set; }
        public int DeletedStatus { get; set; }
        public bool FuturePlanned { get; set; }
        public int Position { get; set; }
        public int NextCylHWUIDASide { get; set; }
        public int CylGroupType { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Checked against the fixed version 1.2. On failure all properties keep their
            // defaults, so CylGroupType stays 0 and the strings stay null.
            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
                return;
            IUID = reader.ReadString();
            PID = reader.ReadInteger();
            IDSystem = reader.ReadInteger();
            IDCylGroup = reader.ReadInteger();
            HWGRID = reader.ReadInteger();
            Flags = reader.ReadInteger();
            XBlock = reader.ReadInteger();
            Locked = reader.ReadBoolean();
            AddInfo = reader.ReadString();
            CylOrdered = reader.ReadInteger();
            PickMarked = reader.ReadBoolean();
            IsComment = reader.ReadBoolean();
            CylDelivered = reader.ReadInteger();
            CylGroupName = reader.ReadString();
            CylGroupShortName = reader.ReadString();
            CylQty = reader.ReadInteger();
            DeletedStatus = reader.ReadInteger();
            FuturePlanned = reader.ReadBoolean();
            Position = reader.ReadInteger();
            NextCylHWUIDASide = reader.ReadInteger();
            // CylGroupType is the only field beyond the 1.1 layout and comes last, after
            // NextCylHWUIDASide. Reading it earlier would shift every value that follows it.
            CylGroupType = reader.ReadInteger();
        }
    }
}
