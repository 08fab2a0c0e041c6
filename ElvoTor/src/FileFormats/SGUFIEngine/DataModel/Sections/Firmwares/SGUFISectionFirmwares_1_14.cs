/*
 * Adds one flag, SupportAlternativePDFCodes, to the 1.13 firmware record, read after every
 * lower-level field when CanReadMoreFields accepts level 1.14.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 14)]
    public class SGUFISectionFirmwares_1_14 : SGUFISectionFirmwares_1_13
    {
        #region Constructors
        public SGUFISectionFirmwares_1_14()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private bool _supportAlternativePDFCodes;
        #endregion Fields

        #region Properties
        public bool SupportAlternativePDFCodes 
        {
            get { return _supportAlternativePDFCodes; }
            set { _supportAlternativePDFCodes = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Returning early leaves the flag false, so a reader of this property cannot tell a
            // record without this level from one that stores false; the stream is not advanced by
            // this level in that case.
            if (!CanReadMoreFields(new SGUFIVersion(1, 14)))
            {
                return;
            }

            SupportAlternativePDFCodes = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
