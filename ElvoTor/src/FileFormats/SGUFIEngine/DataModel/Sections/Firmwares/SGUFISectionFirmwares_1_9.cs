/*
 * Reads the version 1.9 Firmwares section by adding a ServiceKey flag after the 1.8 fields, which
 * end with the variable-length IUID string.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 9)]
    public class SGUFISectionFirmwares_1_9 : SGUFISectionFirmwares_1_8
    {
        #region Constructors
        public SGUFISectionFirmwares_1_9()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private bool _serviceKey;
        #endregion Fields

        #region Properties
        public bool ServiceKey 
        {
            get { return _serviceKey; }
            set { _serviceKey = value; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Adds one boolean after the 1.8 fields.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // IUID has no fixed size, so this flag's position is only known once the base chain
            // has finished reading.
            base.Read(reader, version);

            // For sections older than 1.9 ServiceKey stays false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 9)))
            {
                return;
            }

            // This is the last field read here, and a class deriving from this one would continue
            // reading right after it once its base.Read call returns.
            ServiceKey = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
