/*
 * Reads the 1.12 layout of an electronic key section by chaining to the 1.11 reader. If fields
 * from 1.12 may be read, it then takes two booleans: SupportRemotePD, then SupportRemotePDWished.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 12)]
    public class SGUFISectionElectronicKeys_1_12 : SGUFISectionElectronicKeys_1_11
    {
        private bool _SupportRemotePD;
        private bool _SupportRemotePDWished;

        public bool SupportRemotePD
        {
            get { return _SupportRemotePD; }
            set { _SupportRemotePD = value; }
        }
        public bool SupportRemotePDWished
        {
            get { return _SupportRemotePDWished; }
            set { _SupportRemotePDWished = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // The base chain has already consumed its fields, so at this point the stream sits at
            // the first 1.12 field.
            if (!CanReadMoreFields(new SGUFIVersion(1, 12)))
            {
                return;
            }
            // The two booleans are matched to their properties only by position, so swapping these
            // reads would swap their values.
            SupportRemotePD = reader.ReadBoolean();
            SupportRemotePDWished = reader.ReadBoolean();
        }
    }
}
