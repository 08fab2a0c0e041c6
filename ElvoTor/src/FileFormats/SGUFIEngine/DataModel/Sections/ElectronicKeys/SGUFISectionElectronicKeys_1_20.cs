/*
 * Reads the 1.20 electronic key layout, adding the string ReturnAuth after all fields from the
 * 1.19 chain when the stream allows 1.20 fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 20)]
    public class SGUFISectionElectronicKeys_1_20 : SGUFISectionElectronicKeys_1_19
    {
        private string _ReturnAuth;

        public string ReturnAuth
        {
            get { return _ReturnAuth; }
            set { _ReturnAuth = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            if (!CanReadMoreFields(new SGUFIVersion(1, 20)))
            {
                return;
            }
            // ReturnAuth stays null on a new instance when the 1.20 gate fails.
            ReturnAuth = reader.ReadString();
        }
    }
}
