/*
 * Reads the version 1.4 Firmwares section by extending the 1.3 reader with one short. Each Read
 * override in the chain calls its base first, so fields come off the stream oldest version first.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 4)]
    public class SGUFISectionFirmwares_1_4 : SGUFISectionFirmwares_1_3
    {
        #region Constructors
        public SGUFISectionFirmwares_1_4()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private short _firmwareLevel;

        #endregion Fields

        #region Properties
        public short FirmwareLevel
        {
            get { return _firmwareLevel; }
            set { _firmwareLevel = value; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Adds FirmwareLevel as a two-byte short after the 1.3 fields.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // This call has to come before the new read, because FirmwareLevel lies after all
            // older fields; reading it first would take two bytes belonging to the 1.3 layout
            // instead.
            base.Read(reader, version);

            // For sections older than 1.4 FirmwareLevel stays 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
            {
                return;
            }

            FirmwareLevel = reader.ReadShort();
        }
        #endregion Methods
    }
}
