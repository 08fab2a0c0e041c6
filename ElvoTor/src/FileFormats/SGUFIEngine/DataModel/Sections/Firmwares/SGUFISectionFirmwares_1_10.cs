/*
 * Extends the 1.9 firmware record with four values read from the stream after every field of the
 * lower levels: a flag, a short option value and two more flags. Read first lets the base chain
 * consume its fields, then reads this level's block only when CanReadMoreFields accepts 1.10.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 10)]
    public class SGUFISectionFirmwares_1_10 : SGUFISectionFirmwares_1_9
    {
        #region Constructors
        public SGUFISectionFirmwares_1_10()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private bool _remotePD;
        private short _remotePDOptions;
        private bool _hasOverlays;
        private bool _supportRemotePD;
        #endregion Fields

        #region Properties
        public bool RemotePD 
        {
            get { return _remotePD; }
            set { _remotePD = value; }
        }
        public short RemotePDOptions 
        {
            get { return _remotePDOptions; }
            set { _remotePDOptions = value; }
        }
        public bool HasOverlays 
        {
            get { return _hasOverlays; }
            set { _hasOverlays = value; }
        }
        public bool SupportRemotePD 
        {
            get { return _supportRemotePD; }
            set { _supportRemotePD = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // The check uses the fixed level 1.10, not the version argument; when it fails the
            // four properties keep their defaults (false and 0) and the stream position is left
            // where the base left it.
            if (!CanReadMoreFields(new SGUFIVersion(1, 10)))
            {
                return;
            }

            RemotePD = reader.ReadBoolean();
            RemotePDOptions = reader.ReadShort();
            HasOverlays = reader.ReadBoolean();
            SupportRemotePD = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
