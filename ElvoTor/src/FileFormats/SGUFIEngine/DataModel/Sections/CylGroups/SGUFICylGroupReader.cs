/*
 * Reads CylGroups section records from a custom binary stream in two layouts, 1.0 and 1.3, each
 * marked by an attribute with the section type and its version numbers. Each versioned Read first
 * lets the SGUFISectionData base consume its share of the stream. It then checks CanReadMoreFields
 * against its own layout version and, if allowed, reads its fields in a fixed sequence. Version
 * 1.3 repeats the 19 fields of 1.0 in the same order and appends three integers.
 * SGUFICylGroupPostReader.PostRead takes a record object and adds it to
 * importContext.Data.CylsGroups.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylGroups
{
#region PostReader
    /// <summary>
    /// The attribute ties this post-reader to the CylGroups section type; unlike the data classes
    /// below, it carries no version numbers, so one post-reader serves both layouts.
    /// </summary>
    [SGUFISectionPostReaderClass(SGUFISectionType.CylGroups)]
    public class SGUFICylGroupPostReader : ISGUFISectionPostReader
    {
        public SGUFICylGroupPostReader()
        {

        }
        /// <summary>
        /// Takes the record as a plain object, so it works for either versioned class.
        /// </summary>
        public void PostRead(SGUFIImportContext importContext, object cylGroupData, int index)
        {
            // The dynamic cast defers binding of Add to run time, where the overload is chosen
            // from the record's actual type; if no Add accepts that type, a RuntimeBinderException
            // is raised at this call.
            importContext.Data.CylsGroups.Add((dynamic)cylGroupData);
        }
    }
#endregion

#region CylGroups v1.0

    //This is the first version so there's nothing to compare to
    [SGUFISectionDataClass(SGUFISectionType.CylGroups, 1, 0)]
    public class SGUFISectionCylGroups_1_0 : SGUFISectionData
    {
        // Members
        private string m_IUID;
        private int m_PID;
        private int m_IDSystem;
        private int m_IDCylGroup;
        private int m_HWGRID;
        private int m_Flags;
        private int m_XBlock;
        private bool m_Locked;
        private string m_AddInfo;
        private int m_CylOrdered;
        private bool m_PickMarked;
        private bool m_IsComment;
        private int m_CylDelivered;
        private string m_CylGroupName;
        private string m_CylGroupShortName;
        private int m_CylQty;
        private int m_DeletedStatus;
        private bool m_FuturePlanned;
        private int m_Position;

        // Constructors
        public SGUFISectionCylGroups_1_0() { }

        // Public properties
        public string IUID { get { return m_IUID; } set { m_IUID = value; } }
        public int PID { get { return m_PID; } set { m_PID = value; } }
        public int IDSystem { get { return m_IDSystem; } set { m_IDSystem = value; } }
        public int IDCylGroup { get { return m_IDCylGroup; } set { m_IDCylGroup = value; } }
        public int HWGRID { get { return m_HWGRID; } set { m_HWGRID = value; } }
        public int Flags { get { return m_Flags; } set { m_Flags = value; } }
        public int XBlock { get { return m_XBlock; } set { m_XBlock = value; } }
        public bool Locked { get { return m_Locked; } set { m_Locked = value; } }
        public string AddInfo { get { return m_AddInfo; } set { m_AddInfo = value; } }
        public int CylOrdered { get { return m_CylOrdered; } set { m_CylOrdered = value; } }
        public bool PickMarked { get { return m_PickMarked; } set { m_PickMarked = value; } }
        public bool IsComment { get { return m_IsComment; } set { m_IsComment = value; } }
        public int CylDelivered { get { return m_CylDelivered; } set { m_CylDelivered = value; } }
        public string CylGroupName { get { return m_CylGroupName; } set { m_CylGroupName = value; } }
        public string CylGroupShortName { get { return m_CylGroupShortName; } set { m_CylGroupShortName = value; } }
        public int CylQty { get { return m_CylQty; } set { m_CylQty = value; } }
        public int DeletedStatus { get { return m_DeletedStatus; } set { m_DeletedStatus = value; } }
        public bool FuturePlanned { get { return m_FuturePlanned; } set { m_FuturePlanned = value; } }
        public int Position { get { return m_Position; } set { m_Position = value; } }


        // Methods
        public override void Read(ElvoTor.Utils.IO.ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // The check is made against this class's own layout version, 1.0, not the version
            // argument. When it fails, the method returns with no fields read, so they keep their
            // prior values: on a new instance, null strings, zero integers and false booleans.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                return;
            }

            // Each call consumes the next value in the stream, so the order here is the file
            // layout. Moving, adding or removing a line shifts every later field onto the wrong
            // bytes. The 1.0 layout is 19 values: 4 strings, 11 integers and 4 booleans. For
            // example, Locked is the 8th value, read after IUID and six integers.
            this.IUID = reader.ReadString();
            this.PID = reader.ReadInteger();
            this.IDSystem = reader.ReadInteger();
            this.IDCylGroup = reader.ReadInteger();
            this.HWGRID = reader.ReadInteger();
            this.Flags = reader.ReadInteger();
            this.XBlock = reader.ReadInteger();
            this.Locked = reader.ReadBoolean();
            this.AddInfo = reader.ReadString();
            this.CylOrdered = reader.ReadInteger();
            this.PickMarked = reader.ReadBoolean();
            this.IsComment = reader.ReadBoolean();
            this.CylDelivered = reader.ReadInteger();
            this.CylGroupName = reader.ReadString();
            this.CylGroupShortName = reader.ReadString();
            this.CylQty = reader.ReadInteger();
            this.DeletedStatus = reader.ReadInteger();
            this.FuturePlanned = reader.ReadBoolean();
            this.Position = reader.ReadInteger();
        }

    }

#endregion

#region CylGroups v1.3

    /// <summary>
    /// Same section type as the 1.0 class but marked with version 1.3, so the two layouts are told
    /// apart only by these version numbers.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.CylGroups, 1, 3)]
    public class SGUFISectionCylGroups_1_3 : SGUFISectionData
    {
        // Members
        private string m_IUID;
        private int m_PID;
        private int m_IDSystem;
        private int m_IDCylGroup;
        private int m_HWGRID;
        private int m_Flags;
        private int m_XBlock;
        private bool m_Locked;
        private string m_AddInfo;
        private int m_CylOrdered;
        private bool m_PickMarked;
        private bool m_IsComment;
        private int m_CylDelivered;
        private string m_CylGroupName;
        private string m_CylGroupShortName;
        private int m_CylQty;
        private int m_DeletedStatus;
        private bool m_FuturePlanned;
        private int m_Position;
        /// <summary>
        /// Backing fields for the three values that only the 1.3 layout carries; the 1.0 class has
        /// no place to hold them.
        /// </summary>
        private int m_NextCylHWUIDASide;
        private int m_CylGroupType;
        private int m_IKNTransID;

        // Constructors
        public SGUFISectionCylGroups_1_3() { }

        // Public properties
        public string IUID { get { return m_IUID; } set { m_IUID = value; } }
        public int PID { get { return m_PID; } set { m_PID = value; } }
        public int IDSystem { get { return m_IDSystem; } set { m_IDSystem = value; } }
        public int IDCylGroup { get { return m_IDCylGroup; } set { m_IDCylGroup = value; } }
        public int HWGRID { get { return m_HWGRID; } set { m_HWGRID = value; } }
        public int Flags { get { return m_Flags; } set { m_Flags = value; } }
        public int XBlock { get { return m_XBlock; } set { m_XBlock = value; } }
        public bool Locked { get { return m_Locked; } set { m_Locked = value; } }
        public string AddInfo { get { return m_AddInfo; } set { m_AddInfo = value; } }
        public int CylOrdered { get { return m_CylOrdered; } set { m_CylOrdered = value; } }
        public bool PickMarked { get { return m_PickMarked; } set { m_PickMarked = value; } }
        public bool IsComment { get { return m_IsComment; } set { m_IsComment = value; } }
        public int CylDelivered { get { return m_CylDelivered; } set { m_CylDelivered = value; } }
        public string CylGroupName { get { return m_CylGroupName; } set { m_CylGroupName = value; } }
        public string CylGroupShortName { get { return m_CylGroupShortName; } set { m_CylGroupShortName = value; } }
        public int CylQty { get { return m_CylQty; } set { m_CylQty = value; } }
        public int DeletedStatus { get { return m_DeletedStatus; } set { m_DeletedStatus = value; } }
        public bool FuturePlanned { get { return m_FuturePlanned; } set { m_FuturePlanned = value; } }
        public int Position { get { return m_Position; } set { m_Position = value; } }

        /// <summary>
        /// These properties exist only on the 1.3 class, so code that handles both record types
        /// cannot rely on them being present.
        /// </summary>
        public int NextCylHWUIDASide { get { return m_NextCylHWUIDASide; } set { m_NextCylHWUIDASide = value; } }
        public int CylGroupType { get { return m_CylGroupType; } set { m_CylGroupType = value; } }
        public int IKNTransID { get { return m_IKNTransID; } set { m_IKNTransID = value; } }


        // Methods
        public override void Read(ElvoTor.Utils.IO.ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // The check uses 1.3, this class's own layout version. On failure, none of the 22
            // fields are read, including the 19 it shares with 1.0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
            {
                return;
            }

            // The first 19 reads must stay identical in order and type to the 1.0 sequence. The
            // 1.3 layout begins with exactly those values, and any difference would misalign the
            // three appended integers.
            this.IUID = reader.ReadString();
            this.PID = reader.ReadInteger();
            this.IDSystem = reader.ReadInteger();
            this.IDCylGroup = reader.ReadInteger();
            this.HWGRID = reader.ReadInteger();
            this.Flags = reader.ReadInteger();
            this.XBlock = reader.ReadInteger();
            this.Locked = reader.ReadBoolean();
            this.AddInfo = reader.ReadString();
            this.CylOrdered = reader.ReadInteger();
            this.PickMarked = reader.ReadBoolean();
            this.IsComment = reader.ReadBoolean();
            this.CylDelivered = reader.ReadInteger();
            this.CylGroupName = reader.ReadString();
            this.CylGroupShortName = reader.ReadString();
            this.CylQty = reader.ReadInteger();
            this.DeletedStatus = reader.ReadInteger();
            this.FuturePlanned = reader.ReadBoolean();
            this.Position = reader.ReadInteger();

            // new for this version
            this.NextCylHWUIDASide = reader.ReadInteger();
            // These follow Position, which makes 22 values in all, so a 1.3 record takes three
            // integers more of the stream than a 1.0 record.
            this.CylGroupType = reader.ReadInteger();
            this.IKNTransID = reader.ReadInteger();
        }

    }

#endregion


}
