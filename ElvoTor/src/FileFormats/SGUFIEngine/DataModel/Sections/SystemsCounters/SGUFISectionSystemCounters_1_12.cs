/*
 * Top of the system counters chain: base.Read reads every field of versions 1.0 through 1.11, then
 * NextCylGroupHWGRID is read if CanReadMoreFields accepts version 1.12.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 12)]
    public class SGUFISectionSystemCounters_1_12 : SGUFISectionSystemCounters_1_11
    {
        private int _nextCylGroupHWGRID;

        public SGUFISectionSystemCounters_1_12()
            : base()
        {

        }

        public int NextCylGroupHWGRID { get => _nextCylGroupHWGRID; set => _nextCylGroupHWGRID = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Only the constant 1.12 is passed here, not the version argument, which goes
            // unchanged to base.Read.
            if (!CanReadMoreFields(new SGUFIVersion(1, 12)))
            {
                return;
            }

            NextCylGroupHWGRID = reader.ReadInteger();
        }
    }
}
