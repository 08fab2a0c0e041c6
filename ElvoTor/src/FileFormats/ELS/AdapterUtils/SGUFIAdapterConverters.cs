/*
 * Turns numeric key type codes from imported data into CKeyType values, using one table for the
 * default numbering and another for the A2Manager numbering. A separate check tells which
 * A2Manager codes mark an inactive key. Unlisted codes map to CKeyType.None.
 */
using ElvoTor.Types.CKeys;
namespace ElvoTor.FileFormats.ELS.AdapterUtils
{
    public class SGUFIAdapterConverters
    {
        public SGUFIAdapterConverters() { }

        #region Public Methods
        /// <summary>
        /// Example: code 8 gives SubMaster, while the unlisted code 4 falls through to None.
        /// </summary>
        public CKeyType NumToCKeyType(short cKeyType)
        {
            switch (cKeyType)
            {
                case 0: return CKeyType.Master;
                case 1: return CKeyType.Replacement;
                case 2: return CKeyType.Normal;
                case 3: return CKeyType.OldMaster;
                case 8: return CKeyType.SubMaster;
            }
            return CKeyType.None;
        }

        /// <summary>
        /// Codes 3 and 5 both give Normal, and 8 and 9 both give SubMaster; only
        /// IsCKeyTypeInactiveA2Manager tells them apart.
        /// </summary>
        public CKeyType NumToCKeyTypeA2Manager(short cKeyType)
        {
            switch (cKeyType)
            {
                case 1: return CKeyType.Replacement;
                case 2: return CKeyType.Master;
                case 3: return CKeyType.Normal;
                case 4: return CKeyType.OldMaster;
                case 5: return CKeyType.Normal;
                case 8: return CKeyType.SubMaster;
                case 9: return CKeyType.SubMaster;
            }
            return CKeyType.None;
        }

        /// <summary>
        /// Code 7 counts as inactive even though NumToCKeyTypeA2Manager maps it to None.
        /// </summary>
        public bool IsCKeyTypeInactiveA2Manager(short cKeyType)
        {
            switch (cKeyType)
            {
                case 4: return true;
                case 5: return true;
                case 7: return true;
                case 9: return true;
            }
            return false;
        }
        #endregion Public Methods
    }
}
