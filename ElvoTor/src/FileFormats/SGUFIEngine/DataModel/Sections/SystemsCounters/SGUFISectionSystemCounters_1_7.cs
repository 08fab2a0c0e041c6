/*
 * Reads the version 1.7 system counters layout: base.Read takes everything up to 1.6, then four
 * integers follow, in order, for the next system zone and the next SBB region, location and
 * department. A single CanReadMoreFields check against version 1.7 guards all four.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 7)]
    public class SGUFISectionSystemCounters_1_7 : SGUFISectionSystemCounters_1_6
    {
        private int _pidNextSystemZone;
        private int _pidNextSBBRegion;
        private int _pidNextSBBLocation;
        private int _pidNextSBBDepartment;

        public SGUFISectionSystemCounters_1_7()
            : base()
        {

        }

        public int PIDNextSystemZone { get => _pidNextSystemZone; set => _pidNextSystemZone = value; }
        public int PIDNextSBBRegion { get => _pidNextSBBRegion; set => _pidNextSBBRegion = value; }
        public int PIDNextSBBLocation { get => _pidNextSBBLocation; set => _pidNextSBBLocation = value; }
        public int PIDNextSBBDepartment { get => _pidNextSBBDepartment; set => _pidNextSBBDepartment = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Base is read first because the 1.7 integers follow those of older versions in the
            // stream; reading them earlier would give these properties the values of earlier
            // fields.
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 7)))
            {
                return;
            }

            PIDNextSystemZone = reader.ReadInteger();
            PIDNextSBBRegion = reader.ReadInteger();
            PIDNextSBBLocation = reader.ReadInteger();
            PIDNextSBBDepartment = reader.ReadInteger();
        }
    }
}
