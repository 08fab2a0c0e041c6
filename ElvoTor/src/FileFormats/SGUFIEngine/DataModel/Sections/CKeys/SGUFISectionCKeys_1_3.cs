/*
 * Extends the 1.2 CKeys layout with the boolean GroupSIDWrong, read at version 1.3.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 3)]
    public class SGUFISectionCKeys_1_3 : SGUFISectionCKeys_1_2
    {
        public bool GroupSIDWrong { get; set; }

        public SGUFISectionCKeys_1_3() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Base fields come first. Each newer CKeys class reaches this Read through base.Read,
            // so these reads happen before theirs.
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
                return;

            GroupSIDWrong = reader.ReadBoolean();
        }
    }
}
