/*
 * Adds an integer count, NumOverlays, to the 1.12 firmware record; Read lets the base chain
 * consume the earlier fields, then reads the integer only if CanReadMoreFields accepts level 1.13.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 13)]
    public class SGUFISectionFirmwares_1_13 : SGUFISectionFirmwares_1_12
    {
        #region Constructors
        public SGUFISectionFirmwares_1_13()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private int _numOverlays;
        #endregion Fields

        #region Properties
        public int NumOverlays 
        {
            get { return _numOverlays; }
            set { _numOverlays = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When the 1.13 check fails the count stays 0; otherwise the integer is stored exactly
            // as read, with no range check.
            if (!CanReadMoreFields(new SGUFIVersion(1, 13)))
            {
                return;
            }

            NumOverlays = reader.ReadInteger();
        }
        #endregion Methods
    }
}
