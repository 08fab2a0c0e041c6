/*
 * Reads the 1.21 electronic key layout, the newest one here. After the whole chain of older
 * versions, it reads IKNTransID as an integer if 1.21 fields are allowed.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 21)]
    public class SGUFISectionElectronicKeys_1_21 : SGUFISectionElectronicKeys_1_20
    {
        private int _IKNTransID;

        public int IKNTransID
        {
            get { return _IKNTransID; }
            set { _IKNTransID = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // The gate is checked after base.Read, so the integer always follows every field from
            // the older versions in the stream.
            if (!CanReadMoreFields(new SGUFIVersion(1, 21)))
            {
                return;
            }
            IKNTransID = reader.ReadInteger();
        }
    }
}
