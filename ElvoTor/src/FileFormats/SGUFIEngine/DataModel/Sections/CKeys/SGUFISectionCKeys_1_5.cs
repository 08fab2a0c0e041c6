/*
 * Extends the 1.4 CKeys layout with the string PUK, read at version 1.5.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 5)]
    public class SGUFISectionCKeys_1_5 : SGUFISectionCKeys_1_4
    {
        public string PUK { get; set; }

        public SGUFISectionCKeys_1_5() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 5)))
                return;

            // Follows LevelOnePIDGroup in the stream. It is left null when the 1.5 check fails, so
            // code using older data must allow null.
            PUK = reader.ReadString();
        }
    }
}
