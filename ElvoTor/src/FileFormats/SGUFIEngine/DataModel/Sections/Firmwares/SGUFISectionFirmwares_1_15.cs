/*
 * Adds the short ASICVersion on top of the 1.14 firmware record; SGUFIFirmwarePostReader converts
 * each firmware record to this class before indexing it by PID.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 15)]
    public class SGUFISectionFirmwares_1_15 : SGUFISectionFirmwares_1_14
    {
        #region Constructors
        public SGUFISectionFirmwares_1_15()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private short _aSICVersion;
        #endregion Fields

        #region Properties
        public short ASICVersion 
        {
            get { return _aSICVersion; }
            set { _aSICVersion = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Read consumes every lower-level field through the base chain first; if the 1.15
            // check fails ASICVersion stays 0 and nothing more is read.
            if (!CanReadMoreFields(new SGUFIVersion(1, 15)))
            {
                return;
            }

            ASICVersion = reader.ReadShort();
        }
        #endregion Methods
    }
}
