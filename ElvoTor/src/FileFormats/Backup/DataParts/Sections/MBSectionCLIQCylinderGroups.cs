/*
 * Backs up and restores the cylinder groups of one system through XML serialization. The outer
 * section is the root element, and each group is written as a repeated "CylinderGroup" element.
 * GetData asks the transceiver for the system's groups, wraps each one in an item section and
 * copies its fields. SaveData walks the items in stored order, and each item creates one new group
 * record. On restore the system ID comes from the caller's idSystem argument, not from the
 * IDSystem value stored in the item.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Types.CylinderGroups;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Cliq Cylinder Groups
    /// </summary>
    [XmlRoot("CLIQCylinderGroups")]
    public class MBSectionCLIQCylinderGroups : Base.MBDataPart
    {
        #region Constructor
        public
        MBSectionCLIQCylinderGroups()
        {
            // The list is created here so that GetData can Add straight away. GetData appends
            // without clearing, so calling it twice on one instance duplicates every group.
            CLIQCylinderGroups = new List<MBSectionCLIQCylinderGroup>();
        }
        #endregion

        #region Properties
        private List<MBSectionCLIQCylinderGroup> _CLIQCylinderGroups;
        /// <summary>
        /// CLIQCylinderGroups
        /// </summary>
        [XmlElement("CylinderGroup")]
        public List<MBSectionCLIQCylinderGroup> CLIQCylinderGroups
        {
            get { return _CLIQCylinderGroups; }
            set { _CLIQCylinderGroups = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get Data
        /// </summary>
        /// <param name="context"></param> 
        /// <returns></returns>
        public
        void
        GetData(MBContext context, int idSystem)
        {
            ObservableCollection<CLIQCylinderGroup> cliqCylinderGroups = CLIQCylinderGroupsTransceiver.GetCLIQCylinderGroupsBySystem(idSystem);

            // The count is read once into l, so the loop covers the groups present when the call
            // began.
            for (int i = 0, l = cliqCylinderGroups.Count; i < l; i++)
            {
                CLIQCylinderGroup cliqCylinderGroup = cliqCylinderGroups[i];

                MBSectionCLIQCylinderGroup mbCliqCylinderGroup = new MBSectionCLIQCylinderGroup();
                // Each wrapper copies its fields from the model object before it is added, so the
                // list order follows the order the transceiver returned.
                mbCliqCylinderGroup.GetData(context, cliqCylinderGroup);
                CLIQCylinderGroups.Add(mbCliqCylinderGroup);
            }
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="context"></param> 
        /// <returns></returns>
        public
        void
        SaveData(MBContext context, int idSystem)
        {
            // Here i holds the count and l is the running index, the reverse of the loop in
            // GetData; items are still visited from first to last.
            for (int i = CLIQCylinderGroups.Count, l = 0; l < i; l++)
            {
                MBSectionCLIQCylinderGroup mbCliqCylinderGroup = CLIQCylinderGroups[l];
                mbCliqCylinderGroup.SaveData(context, idSystem);
            }
        }
        #endregion
    }

    /// <summary>
    /// CliqCylinderGroup
    /// </summary>
    public class MBSectionCLIQCylinderGroup : Base.MBDataPart
    {
        #region Constructor
        /// <summary>
        /// XmlSerializer builds items through this constructor, so any element missing from the
        /// file keeps the value set here, for example a device type of CONSTRUCTION_LOCK and
        /// FuturePlanned false.
        /// </summary>
        public
        MBSectionCLIQCylinderGroup()
        {
            // System
            IDSystem = 0;

            // CliqCylinderGroup
            ID = 0;
            IDExternal = "";
            Name = "";
            DeviceType = CLIQCylinderGroupDeviceType.CONSTRUCTION_LOCK;
            FuturePlanned = false;
            GR = 0;
            AccessesIndex = 0;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Filled by GetData for the backup, but SaveData ignores it and uses its idSystem
        /// argument.
        /// </summary>
        private int _IDSystem;
        /// <summary>
        /// IDSystem
        /// </summary>
        public int IDSystem
        {
            get { return _IDSystem; }
            set { _IDSystem = value; }
        }

        private int _ID;
        /// <summary>
        /// CylinderGroup
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _IDExternal;
        /// <summary>
        /// IDExternal
        /// </summary>
        public string IDExternal
        {
            get { return _IDExternal; }
            set { _IDExternal = value; }
        }

        private string _Name;
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private CLIQCylinderGroupDeviceType _DeviceType;
        /// <summary>
        /// DeviceType
        /// </summary>
        public CLIQCylinderGroupDeviceType DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }

        private bool _FuturePlanned;
        /// <summary>
        /// FuturePlanned
        /// </summary>
        public bool FuturePlanned
        {
            get { return _FuturePlanned; }
            set { _FuturePlanned = value; }
        }

        private int _GR;
        /// <summary>
        /// GR
        /// </summary>
        public int GR
        {
            get { return _GR; }
            set { _GR = value; }
        }

        private int _AccessesIndex;
        /// <summary>
        /// AccessesIndex
        /// </summary>
        public int AccessesIndex
        {
            get { return _AccessesIndex; }
            set { _AccessesIndex = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get Data
        /// </summary>
        /// <param name="context"></param> 
        /// <returns></returns>
        public
        void
        GetData(MBContext context, CLIQCylinderGroup cliqCylinderGroup)
        {
            // System
            IDSystem = cliqCylinderGroup.IDSystem;

            // CliqCylinderGroup
            ID = cliqCylinderGroup.ID;
            IDExternal = cliqCylinderGroup.IDExternal;
            Name = cliqCylinderGroup.Name;
            DeviceType = cliqCylinderGroup.DeviceType;
            FuturePlanned = cliqCylinderGroup.FuturePlanned;
            GR = cliqCylinderGroup.GR;
            AccessesIndex = cliqCylinderGroup.AccessesIndex;
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="context"></param> 
        /// <param name="idSystem"></param> 
        /// <returns></returns>
        public
        void
        SaveData(MBContext context, int idSystem)
        {
            CLIQCylinderGroup cliqCylinderGroup = new CLIQCylinderGroup();
            // The target system comes from the argument, which lets a backup be restored under a
            // system ID different from the one it was taken from.
            cliqCylinderGroup.IDSystem = idSystem;

            cliqCylinderGroup.ID = ID;
            cliqCylinderGroup.IDExternal = IDExternal;
            cliqCylinderGroup.Name = Name;
            cliqCylinderGroup.DeviceType = DeviceType;
            cliqCylinderGroup.FuturePlanned = FuturePlanned;
            cliqCylinderGroup.GR = GR;
            cliqCylinderGroup.AccessesIndex = AccessesIndex;

            // Each call creates one record, so calling SaveData twice on the same item asks for
            // two creations.
            CLIQCylinderGroupsTransceiver.CreateCLIQCylinderGroup(cliqCylinderGroup);
        }
        #endregion
    }
}
