/*
 * Reads the 1.14 electronic key layout: all fields from the 1.13 chain, then one boolean, ASIC2,
 * if the stream permits fields from 1.14.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 14)]
    public class SGUFISectionElectronicKeys_1_14 : SGUFISectionElectronicKeys_1_13
    {
        private bool _ASIC2;

        public bool ASIC2
        {
            get { return _ASIC2; }
            set { _ASIC2 = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // When the gate fails, the method returns with ASIC2 untouched and nothing more read
            // from the reader.
            if (!CanReadMoreFields(new SGUFIVersion(1, 14)))
            {
                return;
            }
            ASIC2 = reader.ReadBoolean();
        }
    }
}
