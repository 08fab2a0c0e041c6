/*
 * Reads one CylGroups section record in format version 1.1 from an ICustomStreamReader into public
 * properties. Read lets the base class consume its part of the record first. It then asks
 * CanReadMoreFields whether the body may follow and, only if so, reads twenty values, strings,
 * integers and booleans, in one fixed order.
 */
using System;
using System.Data.SqlTypes;

using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylGroups
{
    /// <summary>
    /// The attribute tags this class with section type CylGroups and version numbers 1 and 1, the
    /// layout that Read below expects.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.CylGroups, 1, 1)]
    public class SGUFISectionCylGroups_1_1 : SGUFISectionData
    {
        public SGUFISectionCylGroups_1_1()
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

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // The check gets the fixed version 1.1, not the version argument. When it fails, Read
            // returns with every property at its default: null for strings, 0 for integers, false
            // for booleans.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;
            // Each call takes the next value from the stream, so this order is the record layout.
            // Swapping two lines would misread every field after them.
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
        }
    }
}
