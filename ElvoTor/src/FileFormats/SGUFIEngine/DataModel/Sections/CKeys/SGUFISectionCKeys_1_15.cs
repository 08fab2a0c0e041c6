/*
 * Extends the 1.14 CKeys layout with the string ReturnAuth, read at version 1.15.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 15)]
    public class SGUFISectionCKeys_1_15 : SGUFISectionCKeys_1_14
    {
        public string ReturnAuth { get; set; }

        public SGUFISectionCKeys_1_15() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // All fields through 1.14 are consumed here first. Reading ReturnAuth before them
            // would misalign every later value.
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 15)))
                return;

            // Null when the 1.15 check fails.
            ReturnAuth = reader.ReadString();
        }
    }
}
