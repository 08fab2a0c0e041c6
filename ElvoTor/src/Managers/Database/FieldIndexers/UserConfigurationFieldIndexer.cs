/*
 * Loads one user's stored UI layout and list settings into a UserConfiguration.
 * GenerateFieldIndexes caches an ordinal for each of the twenty named columns and must run before
 * Read. Read copies five values into each of the Lockchart and CKeysLockchart groups and six
 * boolean flags into Lists. The last three columns are read only when their ordinals are not -1,
 * and all the others are read unconditionally.
 */
namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class UserConfigurationFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        /// <summary>
        /// Ordinals for the main lockchart view's header, splitter, zoom and flip settings, plus
        /// the IDUser column that IsInitialized tests.
        /// </summary>
        public int IDUser = -1;
        public int HeaderExpanded = -1;
        public int SplitterLeft = -1;
        public int SplitterTop = -1;
        public int ZoomValue = -1;
        public int Flipped = -1;

        /// <summary>
        /// The same five settings for the CKeys lockchart view, kept in separate columns with a
        /// CKeysLockchart prefix.
        /// </summary>
        public int CKeysLockchartHeaderExpanded = -1;
        public int CKeysLockchartSplitterLeft = -1;
        public int CKeysLockchartSplitterTop = -1;
        public int CKeysLockchartZoomValue = -1;
        public int CKeysLockchartFlipped = -1;

        /// <summary>
        /// List-filter ordinals; the last three map to integer columns rather than booleans.
        /// </summary>
        public int KeyListShowAll = -1;
        public int CylinderListShowAll = -1;
        public int LockchartShowAll = -1;
        public int LockchartShowOnlyElectronic = -1;
        public int PersonListShowAll = -1;
        public int RemoteListShowAll = -1;
        public int LockchartShowStates = -1;
        public int LockchartShowStructure = -1;
        public int KeyListShowStructure = -1;
        
        public UserConfigurationFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Readiness is keyed on IDUser, the only ordinal tested here.
                return IDUser != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDUser = rows.GetFieldIndex("IDUser");
            HeaderExpanded = rows.GetFieldIndex("HeaderExpanded");
            SplitterLeft = rows.GetFieldIndex("SplitterLeft");
            SplitterTop = rows.GetFieldIndex("SplitterTop");
            ZoomValue = rows.GetFieldIndex("ZoomValue");
            Flipped = rows.GetFieldIndex("Flipped");

            CKeysLockchartHeaderExpanded = rows.GetFieldIndex("CKeysLockchartHeaderExpanded");
            CKeysLockchartSplitterLeft = rows.GetFieldIndex("CKeysLockchartSplitterLeft");
            CKeysLockchartSplitterTop = rows.GetFieldIndex("CKeysLockchartSplitterTop");
            CKeysLockchartZoomValue = rows.GetFieldIndex("CKeysLockchartZoomValue");
            CKeysLockchartFlipped = rows.GetFieldIndex("CKeysLockchartFlipped");

            KeyListShowAll = rows.GetFieldIndex("KeyListShowAll");
            CylinderListShowAll = rows.GetFieldIndex("CylinderListShowAll");
            LockchartShowAll = rows.GetFieldIndex("LockchartShowAll");
            LockchartShowOnlyElectronic = rows.GetFieldIndex("LockchartShowOnlyElectronic");
            PersonListShowAll = rows.GetFieldIndex("PersonListShowAll");
            RemoteListShowAll = rows.GetFieldIndex("RemoteListShowAll");
            LockchartShowStates = rows.GetFieldIndex("LockchartShowStates");
            LockchartShowStructure = rows.GetFieldIndex("LockchartShowStructure");
            KeyListShowStructure = rows.GetFieldIndex("KeyListShowStructure");
            
        }

        public ElvoTor.DataModel.UserConfiguration Read(Interfaces.IDatabaseRows rows)
        {
            // Each value goes into one of three groups on the new UserConfiguration: Lockchart,
            // CKeysLockchart or Lists.
            ElvoTor.DataModel.UserConfiguration userConfiguration = new ElvoTor.DataModel.UserConfiguration();
            {
                userConfiguration.Lockchart.HeaderExpanded = rows.GetBoolean(HeaderExpanded);
                // Splitter positions are read as doubles, zoom as an integer, and header and flip
                // states as booleans.
                userConfiguration.Lockchart.SplitterLeft = rows.GetDouble(SplitterLeft);
                userConfiguration.Lockchart.SplitterTop = rows.GetDouble(SplitterTop);
                userConfiguration.Lockchart.ZoomValue = rows.GetInteger(ZoomValue);
                userConfiguration.Lockchart.Flipped = rows.GetBoolean(Flipped);

                userConfiguration.CKeysLockchart.HeaderExpanded = rows.GetBoolean(CKeysLockchartHeaderExpanded);
                userConfiguration.CKeysLockchart.SplitterLeft = rows.GetDouble(CKeysLockchartSplitterLeft);
                userConfiguration.CKeysLockchart.SplitterTop = rows.GetDouble(CKeysLockchartSplitterTop);
                userConfiguration.CKeysLockchart.ZoomValue = rows.GetInteger(CKeysLockchartZoomValue);
                userConfiguration.CKeysLockchart.Flipped = rows.GetBoolean(CKeysLockchartFlipped);

                userConfiguration.Lists.KeyListShowAll = rows.GetBoolean(KeyListShowAll);
                userConfiguration.Lists.CylinderListShowAll = rows.GetBoolean(CylinderListShowAll);
                userConfiguration.Lists.LockchartShowAll = rows.GetBoolean(LockchartShowAll);
                userConfiguration.Lists.LockchartShowOnlyElectronic = rows.GetBoolean(LockchartShowOnlyElectronic);
                userConfiguration.Lists.PersonListShowAll = rows.GetBoolean(PersonListShowAll);
                userConfiguration.Lists.RemoteListShowAll = rows.GetBoolean(RemoteListShowAll);

                // LockchartShowStructure is read under the LockchartShowStates check, so the two
                // columns are handled as a pair. If LockchartShowStates is -1, neither is read,
                // even when LockchartShowStructure has an ordinal.
                if (LockchartShowStates != -1)
                {
                    userConfiguration.Lists.LockchartShowStates = rows.GetInteger(LockchartShowStates);
                    userConfiguration.Lists.LockchartShowStructure = rows.GetInteger(LockchartShowStructure);
                }
                // KeyListShowStructure has its own check. With LockchartShowStates at index 17 and
                // KeyListShowStructure at -1, Read sets both lockchart integers and leaves
                // KeyListShowStructure as the new UserConfiguration had it.
                if (KeyListShowStructure != -1)
                    userConfiguration.Lists.KeyListShowStructure = rows.GetInteger(KeyListShowStructure);
            }
            return userConfiguration;
        }
        #endregion
    }
}
