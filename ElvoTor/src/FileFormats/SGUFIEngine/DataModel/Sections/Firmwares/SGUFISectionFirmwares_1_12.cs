/*
 * Adds one short value, ASIC2FirmwareType, to the 1.11 firmware record, read from the stream after
 * all lower-level fields once CanReadMoreFields accepts level 1.12.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 12)]
    public class SGUFISectionFirmwares_1_12 : SGUFISectionFirmwares_1_11
    {
        #region Constructors
        public SGUFISectionFirmwares_1_12()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private short _aSIC2FirmwareType;
        #endregion Fields

        #region Properties
        public short ASIC2FirmwareType 
        {
            get { return _aSIC2FirmwareType; }
            set { _aSIC2FirmwareType = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // A failed check leaves ASIC2FirmwareType at 0 and reads nothing more at this level;
            // otherwise the value is stored as read, with no range check.
            if (!CanReadMoreFields(new SGUFIVersion(1, 12)))
            {
                return;
            }

            ASIC2FirmwareType = reader.ReadShort();
        }
        #endregion Methods
    }
}
