using System;
using ElvoTor.DataModel.Base;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.CylinderFirmwareUpgrade
{
    /// <summary>
    /// One cylinder firmware upgrade session: the C-Key that carried it and when it was read back.
    /// Its rows are the CylinderFirmwareUpgradeSessionItem records with this session's ID.
    /// </summary>
    public class CylinderFirmwareUpgradeSession : SystemIndexedEntity<int>
    {
        private int _IDCKey;
        private CKey _CKey;
        private DateTime _SessionDateTime;

        public int IDCKey
        {
            get { return _IDCKey; }
            set
            {
                if (_IDCKey != value)
                {
                    _IDCKey = value;
                    _CKey = null;
                    Changed("IDCKey");
                    Changed("CKey");
                }
            }
        }

        /// <summary>
        /// Loaded on first read from IDSystem and IDCKey.
        /// </summary>
        public CKey CKey
        {
            get
            {
                if (_CKey == null) _CKey = new CKeyLazyFinder().Get(IDSystem, IDCKey);
                return _CKey;
            }
        }

        public DateTime SessionDateTime
        {
            get { return _SessionDateTime; }
            set
            {
                if (_SessionDateTime != value)
                {
                    _SessionDateTime = value;
                    Changed("SessionDateTime");
                }
            }
        }
    }
}
