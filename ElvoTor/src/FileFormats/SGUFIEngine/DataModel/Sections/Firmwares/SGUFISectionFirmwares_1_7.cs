/*
 * Adds the ATClose flag to the 1.6 firmware record; Read first lets the base chain consume the
 * lower-level fields, then reads one boolean if CanReadMoreFields accepts level 1.7.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 7)]
    public class SGUFISectionFirmwares_1_7 : SGUFISectionFirmwares_1_6
    {
        #region Constructors
        public SGUFISectionFirmwares_1_7()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private bool _aTClose;

        #endregion Fields

        #region Properties
        public bool ATClose
        {
            get { return _aTClose; }
            set { _aTClose = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When the check fails ATClose stays false; otherwise the boolean is a single stream
            // read placed right after the 1.6 fields.
            if (!CanReadMoreFields(new SGUFIVersion(1, 7)))
            {
                return;
            }

            ATClose = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
