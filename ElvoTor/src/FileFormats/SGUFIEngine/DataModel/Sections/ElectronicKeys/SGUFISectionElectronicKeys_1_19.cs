/*
 * Reads the 1.19 electronic key layout: the 1.18 chain first, then the single boolean IsBLEKey if
 * fields from 1.19 are permitted.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 19)]
    public class SGUFISectionElectronicKeys_1_19 : SGUFISectionElectronicKeys_1_18
    {
        private bool _IsBLEKey;

        public bool IsBLEKey
        {
            get { return _IsBLEKey; }
            set { _IsBLEKey = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Returning here leaves IsBLEKey false on a freshly created instance.
            if (!CanReadMoreFields(new SGUFIVersion(1, 19)))
            {
                return;
            }
            IsBLEKey = reader.ReadBoolean();
        }
    }
}
