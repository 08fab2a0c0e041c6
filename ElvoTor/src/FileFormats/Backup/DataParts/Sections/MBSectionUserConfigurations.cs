/*
 * Copies one user's view settings between the data model's UserConfiguration and a flat XML
 * section. The settings cover two lockchart layouts and the list filter options. GetData reads the
 * stored configuration for the user's system and ID into these properties. SaveData builds a new
 * configuration from the properties and hands it to the transceiver for that user. On the way, it
 * derives or resets the lockchart filter codes according to the backup header's FileVersion.
 */
using ElvoTor.DataModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("UserConfigurations")]
    public class MBSectionUserConfigurations : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart //individual section that holds userconfigurations data
    {
        /// <summary>
        /// Both IDs are filled from the user in GetData and serialized together with the settings.
        /// </summary>
        private int _IDSystem;
        private int _IDUser;

        //Lockchart
        private bool _LockchartHeaderExpanded;
        private double _LockchartSplitterLeft;
        private double _LockchartSplitterTop;
        private int _LockchartZoomValue;
        private bool _LockchartFlipped;

        //CylinderLockchart
        private bool _CKeysLockchartHeaderExpanded;
        private double _CKeysLockchartSplitterLeft;
        private double _CKeysLockchartSplitterTop;
        private int _CKeysLockchartZoomValue;
        private bool _CKeysLockchartFlipped;

        //Lists
        private bool _KeyListShowAll;
        private bool _CylinderListShowAll;
        private bool _LockchartShowAll;
        private bool _LockchartShowOnlyElectronic;
        private bool _PersonListShowAll;
        private bool _RemoteListShowAll;
        private int _LockchartShowStates;
        private int _LockchartShowStructure;
        private int _KeyListShowStructure;

        #region Constructor
        /// <summary>
        /// XmlSerializer runs this constructor before reading elements, so these values remain for
        /// any element a backup file lacks. For example, a file without KeyListShowStructure
        /// restores it as 0, and a file without the show-all flags restores them as true.
        /// </summary>
        public MBSectionUserConfigurations()
        {
            IDSystem = 0;
            IDUser = 0;

            //Lockchart params
            LockchartHeaderExpanded = false;
            LockchartSplitterLeft = 0;
            LockchartSplitterTop = 0;
            LockchartZoomValue = 0;
            LockchartFlipped = false;

            //CylinderLockchart params
            CKeysLockchartHeaderExpanded = false;
            CKeysLockchartSplitterLeft = 0;
            CKeysLockchartSplitterTop = 0;
            CKeysLockchartZoomValue = 0;
            CKeysLockchartFlipped = false;

            //Lists params
            KeyListShowAll = true;
            CylinderListShowAll = true;
            LockchartShowAll = true;
            LockchartShowOnlyElectronic = false;
            PersonListShowAll = true;
            RemoteListShowAll = true;
            LockchartShowStates = 0;
            LockchartShowStructure = 0;
            KeyListShowStructure = 0;

        }
        #endregion

        #region Properties
        public int IDSystem
        {
            get { return _IDSystem; }
            set { _IDSystem = value; }
        }

        public int IDUser
        {
            get { return _IDUser; }
            set { _IDUser = value; }
        }

        public bool LockchartHeaderExpanded
        {
            get { return _LockchartHeaderExpanded; }
            set { _LockchartHeaderExpanded = value; }
        }

        public double LockchartSplitterLeft
        {
            get { return _LockchartSplitterLeft; }
            set { _LockchartSplitterLeft = value; }
        }
        
        public double LockchartSplitterTop
        {
            get { return _LockchartSplitterTop; }
            set { _LockchartSplitterTop = value; }
        }
        
        public int LockchartZoomValue
        {
            get { return _LockchartZoomValue; }
            set { _LockchartZoomValue = value; }
        }
        
        public bool LockchartFlipped
        {
            get { return _LockchartFlipped; }
            set { _LockchartFlipped = value; }
        }
        
        public bool CKeysLockchartHeaderExpanded
        {
            get { return _CKeysLockchartHeaderExpanded; }
            set { _CKeysLockchartHeaderExpanded = value; }
        }
        
        public double CKeysLockchartSplitterLeft
        {
            get { return _CKeysLockchartSplitterLeft; }
            set { _CKeysLockchartSplitterLeft = value; }
        }

        public double CKeysLockchartSplitterTop
        {
            get { return _CKeysLockchartSplitterTop; }
            set { _CKeysLockchartSplitterTop = value; }
        }

        public int CKeysLockchartZoomValue
        {
            get { return _CKeysLockchartZoomValue; }
            set { _CKeysLockchartZoomValue = value; }
        }

        public bool CKeysLockchartFlipped
        {
            get { return _CKeysLockchartFlipped; }
            set { _CKeysLockchartFlipped = value; }
        }

        public bool KeyListShowAll
        {
            get { return _KeyListShowAll; }
            set { _KeyListShowAll = value; }
        }

        public bool CylinderListShowAll
        {
            get { return _CylinderListShowAll; }
            set { _CylinderListShowAll = value; }
        }
        
        public bool LockchartShowAll
        {
            get { return _LockchartShowAll; }
            set { _LockchartShowAll = value; }
        }
        
        public bool LockchartShowOnlyElectronic
        {
            get { return _LockchartShowOnlyElectronic; }
            set { _LockchartShowOnlyElectronic = value; }
        }
        
        public bool PersonListShowAll
        {
            get { return _PersonListShowAll; }
            set { _PersonListShowAll = value; }
        }

        public bool RemoteListShowAll
        {
            get { return _RemoteListShowAll; }
            set { _RemoteListShowAll = value; }
        }

        /// <summary>
        /// These three are integer filter codes. SaveData may overwrite LockchartShowStates and
        /// LockchartShowStructure depending on the file version, but never KeyListShowStructure.
        /// </summary>
        public int LockchartShowStates
        {
            get { return _LockchartShowStates; }
            set { _LockchartShowStates = value; }
        }

        public int LockchartShowStructure
        {
            get { return _LockchartShowStructure; }
            set { _LockchartShowStructure = value; }
        }

        public int KeyListShowStructure
        {
            get { return _KeyListShowStructure; }
            set { _KeyListShowStructure = value; }
        }
        #endregion

        #region Public Methods
        public void GetData(MBContext context, User user)
        {
            // The configuration is looked up by the user's system and ID. Every assignment below
            // dereferences its Lockchart, CKeysLockchart and Lists parts.
            ElvoTor.DataModel.UserConfiguration config = UserConfigurationTransceiver.GetUserConfiguration(user.IDSystem, user.ID);

            IDSystem = user.IDSystem;
            IDUser = user.ID;

            LockchartHeaderExpanded = config.Lockchart.HeaderExpanded;
            LockchartSplitterLeft = config.Lockchart.SplitterLeft;
            LockchartSplitterTop = config.Lockchart.SplitterTop;
            LockchartZoomValue = config.Lockchart.ZoomValue;
            LockchartFlipped = config.Lockchart.Flipped;

            CKeysLockchartHeaderExpanded = config.CKeysLockchart.HeaderExpanded;
            CKeysLockchartSplitterLeft = config.CKeysLockchart.SplitterLeft;
            CKeysLockchartSplitterTop = config.CKeysLockchart.SplitterTop;
            CKeysLockchartZoomValue = config.CKeysLockchart.ZoomValue;
            CKeysLockchartFlipped = config.CKeysLockchart.Flipped;

            KeyListShowAll = config.Lists.KeyListShowAll;
            CylinderListShowAll = config.Lists.CylinderListShowAll;
            LockchartShowAll = config.Lists.LockchartShowAll;
            LockchartShowOnlyElectronic = config.Lists.LockchartShowOnlyElectronic;
            PersonListShowAll = config.Lists.PersonListShowAll;
            RemoteListShowAll = config.Lists.RemoteListShowAll;
            LockchartShowStates = config.Lists.LockchartShowStates;
            LockchartShowStructure = config.Lists.LockchartShowStructure;
            KeyListShowStructure = config.Lists.KeyListShowStructure;
        }

        /// <summary>
        /// Only FileVersion is read from the header. The target system and user come from the user
        /// argument, not from the IDSystem and IDUser properties read from the backup.
        /// </summary>
        public void SaveData(MBContext context, User user, MBHeader header)
        {
            // A fresh configuration is filled entirely from the properties, so nothing from the
            // user's current stored configuration is read here. This relies on a new
            // UserConfiguration already holding Lockchart, CKeysLockchart and Lists objects.
            ElvoTor.DataModel.UserConfiguration config = new ElvoTor.DataModel.UserConfiguration();

            config.Lockchart.HeaderExpanded = LockchartHeaderExpanded;
            config.Lockchart.SplitterLeft = LockchartSplitterLeft;
            config.Lockchart.SplitterTop = LockchartSplitterTop;
            config.Lockchart.ZoomValue = LockchartZoomValue;
            config.Lockchart.Flipped = LockchartFlipped;

            config.CKeysLockchart.HeaderExpanded = CKeysLockchartHeaderExpanded;
            config.CKeysLockchart.SplitterLeft = CKeysLockchartSplitterLeft;
            config.CKeysLockchart.SplitterTop = CKeysLockchartSplitterTop;
            config.CKeysLockchart.ZoomValue = CKeysLockchartZoomValue;
            config.CKeysLockchart.Flipped = CKeysLockchartFlipped;

            config.Lists.KeyListShowAll = KeyListShowAll;
            config.Lists.CylinderListShowAll = CylinderListShowAll;
            config.Lists.LockchartShowAll = LockchartShowAll;
            config.Lists.LockchartShowOnlyElectronic = LockchartShowOnlyElectronic;
            config.Lists.PersonListShowAll = PersonListShowAll;
            config.Lists.RemoteListShowAll = RemoteListShowAll;
            config.Lists.LockchartShowStates = LockchartShowStates;
            config.Lists.LockchartShowStructure = LockchartShowStructure;

            // For files before version 18, the two numeric lockchart filters read from the file
            // are replaced by values derived from the two flags. LockchartShowAll true gives
            // states 0 and false gives 3. LockchartShowOnlyElectronic true gives structure 8 and
            // false gives 0.
            if (header.FileVersion < 18)
            {
                config.Lists.LockchartShowStates = LockchartShowAll ? 0 : 3;
                config.Lists.LockchartShowStructure = LockchartShowOnlyElectronic ? 8 : 0;
            }

            // KeyListShowStructure is copied unchanged for every file version.
            config.Lists.KeyListShowStructure = KeyListShowStructure;

            // Every file below version 19, which includes every file below 18, ends with
            // LockchartShowStructure 0, so the 8 derived above is always overwritten. Example:
            // version 17 with ShowAll false and OnlyElectronic true gives states 3 and structure
            // 0. Version 18 keeps the file's states and resets structure to 0. Version 19 or later
            // keeps both values from the file.
            if (header.FileVersion < 19)
            {
                config.Lists.LockchartShowStructure = 0;
            }

            // The configuration is handed over only after all version adjustments are applied.
            UserConfigurationTransceiver.CreateUserConfiguration(user.IDSystem, user.ID, config);
        }
        #endregion
    }
}
