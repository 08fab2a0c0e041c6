/*
 * Extends the 1.3 CKeys layout with the integer LevelOnePIDGroup, read at version 1.4.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 4)]
    public class SGUFISectionCKeys_1_4 : SGUFISectionCKeys_1_3
    {
        public int LevelOnePIDGroup { get; set; }

        public SGUFISectionCKeys_1_4() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
                return;

            // Read after GroupSIDWrong; it stays 0 when CanReadMoreFields rejects 1.4 and the
            // method returns early.
            LevelOnePIDGroup = reader.ReadInteger();
        }
    }
}
