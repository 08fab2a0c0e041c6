/*
 * Adds the version 1.11 fields CylGroupQty and PIDNextCylGroup to the system counters section.
 * They are read after the 1.10 chain, and only if CanReadMoreFields accepts version 1.11.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 11)]
    public class SGUFISectionSystemCounters_1_11 : SGUFISectionSystemCounters_1_10
    {
        private int _cylGroupQty;
        private int _pidNextCylGroup;

        public SGUFISectionSystemCounters_1_11()
            : base()
        {

        }

        public int CylGroupQty { get => _cylGroupQty; set => _cylGroupQty = value; }
        public int PIDNextCylGroup { get => _pidNextCylGroup; set => _pidNextCylGroup = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // This check runs even when a base level returned early, because each early return
            // leaves only that level's Read; the 1.11 level asks again with its own version.
            if (!CanReadMoreFields(new SGUFIVersion(1, 11)))
            {
                return;
            }

            CylGroupQty = reader.ReadInteger();
            PIDNextCylGroup = reader.ReadInteger();
        }
    }
}
