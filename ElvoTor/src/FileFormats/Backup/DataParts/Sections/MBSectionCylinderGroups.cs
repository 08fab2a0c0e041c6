/*
 * Holds the cylinder groups written under one CylinderGroups XML element: GetData fills the list
 * from the groups stored for a system, and SaveData writes each one back for a system, with each
 * entry reading or saving its own group.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("CylinderGroups")]
    public class MBSectionCylinderGroups : MBDataPart
    {
        private List<MBSectionCylinderGroup> mCylinderGroups;

        public MBSectionCylinderGroups() : base()
        {
            // Starts with an empty list so that GetData can append to it without a null check.
            CylinderGroups = new List<MBSectionCylinderGroup>();
        }

        [XmlElement("CylinderGroup")]
        public List<MBSectionCylinderGroup> CylinderGroups
        {
            get
            {
                return mCylinderGroups;
            }
            set
            {
                mCylinderGroups = value;
            }
        }

        public void GetData(MBContext context, int idSystem)
        {
            // Entries are appended, not replaced, so calling GetData twice on one instance
            // duplicates the groups.
            var cylinderGroups = CylinderGroupsTransceiver.GetCylinderGroupsBySystem(idSystem);
            var numCylinderGroups = cylinderGroups.Count;
            for (int i = 0; i < numCylinderGroups; ++i)
            {
                var cylinderGroup = cylinderGroups[i];

                MBSectionCylinderGroup mBCylinderGroup = new MBSectionCylinderGroup();
                mBCylinderGroup.GetData(context, cylinderGroup);
                CylinderGroups.Add(mBCylinderGroup);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var numCylinderGroups = CylinderGroups.Count;
            for (int i = 0; i < numCylinderGroups; ++i)
            {
                // Each group is saved under the idSystem passed here, not one kept from loading.
                CylinderGroups[i].SaveData(context, idSystem);
            }
        }
    }
}
