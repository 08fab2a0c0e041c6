/*
 * Extends the 1.13 CKeys layout with the boolean IsBLEkey, read only when the 1.14 check passes.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 14)]
    public class SGUFISectionCKeys_1_14 : SGUFISectionCKeys_1_13
    {
        public bool IsBLEkey { get; set; }

        public SGUFISectionCKeys_1_14() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 14)))
                return;

            // Remains false when CanReadMoreFields rejects 1.14, because the method then returns
            // before this read.
            IsBLEkey = reader.ReadBoolean();
        }
    }
}
