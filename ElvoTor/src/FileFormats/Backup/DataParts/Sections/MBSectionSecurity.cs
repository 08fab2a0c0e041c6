/*
 * Groups six security subsections into one backup section and forwards both directions to them.
 * GetData asks each subsection to read its data for the system, and SaveData asks each to write
 * its data back. Both methods call the subsections in the same fixed order: software, system,
 * system keys, groups, crypto keys, random modifiers. The constructor creates all six, so neither
 * method meets an unset subsection on a newly built instance.
 */
using System.Xml.Serialization;


namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionSecurity : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart //individual section that holds security data
    {
        private MBSectionAESSoftware _AESSoftware;
        private MBSectionAESSystem _AESSystem;
        private MBSectionAESSystemKeys _AESSystemKeys;
        private MBSectionAESGroups _AESGroups;
        private MBSectionAESCryptoKeys _AESCryptoKeys;
        private MBSectionAESRandomModifiers _AESRandomModifiers;

        #region Constructor
        public MBSectionSecurity()
        {
            AESSoftware = new MBSectionAESSoftware();
            AESSystem = new MBSectionAESSystem();
            AESSystemKeys = new MBSectionAESSystemKeys();
            AESGroups = new MBSectionAESGroups();
            AESCryptoKeys = new MBSectionAESCryptoKeys();
            AESRandomModifiers = new MBSectionAESRandomModifiers();
        }
        #endregion

        #region Properties
        /// <summary>
        /// None of these properties has an XmlElement attribute, so XmlSerializer writes each one
        /// as an element named after the property. Renaming a property therefore changes the file
        /// format.
        /// </summary>
        public MBSectionAESSoftware AESSoftware
        {
            get { return _AESSoftware; }
            set { _AESSoftware = value; }
        }
        public MBSectionAESSystem AESSystem
        {
            get { return _AESSystem; }
            set { _AESSystem = value; }
        }
        public MBSectionAESSystemKeys AESSystemKeys
        {
            get { return _AESSystemKeys; }
            set { _AESSystemKeys = value; }
        }
        public MBSectionAESGroups AESGroups
        {
            get { return _AESGroups; }
            set { _AESGroups = value; }
        }
        public MBSectionAESCryptoKeys AESCryptoKeys
        {
            get { return _AESCryptoKeys; }
            set { _AESCryptoKeys = value; }
        }
        public MBSectionAESRandomModifiers AESRandomModifiers
        {
            get { return _AESRandomModifiers; }
            set { _AESRandomModifiers = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Every subsection receives the same context and idSystem. The section itself keeps no
        /// data beyond the six subsection objects.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            AESSoftware.GetData(context, idSystem);
            AESSystem.GetData(context, idSystem);
            AESSystemKeys.GetData(context, idSystem);
            AESGroups.GetData(context, idSystem);
            AESCryptoKeys.GetData(context, idSystem);
            AESRandomModifiers.GetData(context, idSystem);
        }

        /// <summary>
        /// Restores in the same order as GetData. If a subsection was replaced with null through
        /// its setter, the matching call throws.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            AESSoftware.SaveData(context, idSystem);
            AESSystem.SaveData(context, idSystem);
            AESSystemKeys.SaveData(context, idSystem);
            AESGroups.SaveData(context, idSystem);
            AESCryptoKeys.SaveData(context, idSystem);
            AESRandomModifiers.SaveData(context, idSystem);
        }
        #endregion
    }
}
