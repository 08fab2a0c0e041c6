/*
 * Reads the 1.16 electronic key layout. After the 1.15 chain, it reads one string field as raw
 * bytes into COptionsHW when fields from 1.16 are allowed.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 16)]
    public class SGUFISectionElectronicKeys_1_16 : SGUFISectionElectronicKeys_1_15
    {
        private byte[] _COptionsHW;

        public byte[] COptionsHW
        {
            get { return _COptionsHW; }
            set { _COptionsHW = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            if (!CanReadMoreFields(new SGUFIVersion(1, 16)))
            {
                return;
            }
            // ReadStringAsBytes keeps the field as bytes rather than text. The property getter
            // returns this same array, so a caller who changes it changes the stored value.
            COptionsHW = reader.ReadStringAsBytes();
        }
    }
}
