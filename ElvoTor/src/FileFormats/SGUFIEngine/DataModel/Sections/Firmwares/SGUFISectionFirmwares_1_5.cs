/*
 * Reads the version 1.5 Firmwares section by adding the TestVersion flag on top of the 1.4 reader,
 * which has already read FirmwareLevel and every earlier field by the time the flag is reached.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 5)]
    public class SGUFISectionFirmwares_1_5 : SGUFISectionFirmwares_1_4
    {
        #region Constructors
        public SGUFISectionFirmwares_1_5()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        /// <summary>
        /// Defaults to false, since the constructor assigns nothing and only Read or the setter
        /// changes it.
        /// </summary>
        private bool _testVersion;

        #endregion Fields

        #region Properties
        public bool TestVersion
        {
            get { return _testVersion; }
            set { _testVersion = value; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Adds one boolean after the 1.4 fields.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Consumes the whole 1.4 layout first, because the flag sits directly after
            // FirmwareLevel in the stream.
            base.Read(reader, version);

            // For sections older than 1.5 TestVersion stays false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 5)))
            {
                return;
            }

            TestVersion = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
