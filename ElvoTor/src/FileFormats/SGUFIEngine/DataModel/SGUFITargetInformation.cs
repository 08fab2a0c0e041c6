/*
 * Holds one target entry as plain settable values: a software model and submodel, a from-to range
 * of four-part versions, and flags.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFITargetInformation
    {
        #region Fields

        private Types.SGUFISoftwareModel _SoftwareModel;
        private Types.SGUFISoftwareSubmodel _SoftwareSubmodel;
        private SGUFIVersionExtended _SoftwareFromVersion;
        private SGUFIVersionExtended _SoftwareToVersion;
        private int _SoftwareFlags;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only the two version objects are created here. SGUFITargetInformationList.Parse writes
        /// Version1 through Build into them directly, so they must exist beforehand. Model,
        /// submodel and flags stay at their type defaults, numeric zero, until they are set.
        /// </summary>
        public SGUFITargetInformation()
        {
            SoftwareFromVersion = new SGUFIVersionExtended();
            SoftwareToVersion = new SGUFIVersionExtended();
        }

        #endregion Constructors

        #region Properties

        public Types.SGUFISoftwareModel SoftwareModel
        {
            get
            {
                return _SoftwareModel;
            }
            set
            {
                _SoftwareModel = value;
            }
        }

        public Types.SGUFISoftwareSubmodel SoftwareSubmodel
        {
            get
            {
                return _SoftwareSubmodel;
            }
            set
            {
                _SoftwareSubmodel = value;
            }
        }

        /// <summary>
        /// The two range bounds are stored separately and nothing here compares them, so a From
        /// version later than the To version is kept as given.
        /// </summary>
        public SGUFIVersionExtended SoftwareFromVersion
        {
            get
            {
                return _SoftwareFromVersion;
            }
            set
            {
                _SoftwareFromVersion = value;
            }
        }

        public SGUFIVersionExtended SoftwareToVersion
        {
            get
            {
                return _SoftwareToVersion;
            }
            set
            {
                _SoftwareToVersion = value;
            }
        }

        public int SoftwareFlags
        {
            get
            {
                return _SoftwareFlags;
            }
            set
            {
                _SoftwareFlags = value;
            }
        }
        #endregion Properties
    }
}
