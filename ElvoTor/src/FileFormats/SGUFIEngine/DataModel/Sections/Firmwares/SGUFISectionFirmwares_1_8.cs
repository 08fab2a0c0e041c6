/*
 * Adds a firmware integer ID and a string IUID to the 1.7 firmware record, read in that order
 * after every lower-level field once CanReadMoreFields accepts level 1.8.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 8)]
    public class SGUFISectionFirmwares_1_8 : SGUFISectionFirmwares_1_7
    {
        #region Constructors
        public SGUFISectionFirmwares_1_8()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private int _iDFirmware;
        private string _iUID;
        #endregion Fields

        #region Properties
        public int IDFirmware 
        {
            get { return _iDFirmware; }
            set { _iDFirmware = value; }
        }
        public string IUID 
        {
            get { return _iUID; }
            set { _iUID = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 8)))
            {
                return;
            }

            // The integer comes before the string in the stream; if the 1.8 check fails,
            // IDFirmware stays 0 and IUID stays null, so code using IUID must allow null.
            IDFirmware = reader.ReadInteger();
            IUID = reader.ReadString();
        }
        #endregion Methods
    }
}
