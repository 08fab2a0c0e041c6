/*
 * Adds two flags to the 1.10 firmware record. Read runs the whole base chain first, so these two
 * booleans are taken from the stream only after the 1.10 block, and only when CanReadMoreFields
 * accepts level 1.11.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 11)]
    public class SGUFISectionFirmwares_1_11 : SGUFISectionFirmwares_1_10
    {
        #region Constructors
        public SGUFISectionFirmwares_1_11()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private bool _supportLogicalGroups;
        private bool _supportExpirationRights;
        #endregion Fields

        #region Properties
        public bool SupportLogicalGroups 
        {
            get { return _supportLogicalGroups; }
            set { _supportLogicalGroups = value; }
        }
        public bool SupportExpirationRights 
        {
            get { return _supportExpirationRights; }
            set { _supportExpirationRights = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When this returns early both flags stay false; otherwise they are read in the order
            // below, SupportLogicalGroups then SupportExpirationRights, which must match the
            // stream layout.
            if (!CanReadMoreFields(new SGUFIVersion(1, 11)))
            {
                return;
            }

            SupportLogicalGroups = reader.ReadBoolean();
            SupportExpirationRights = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
