/*
 * Reads the version 1.1 layout of the system counters section: base.Read consumes everything the
 * 1.0 class reads, and then one more integer, MapQty, is read if CanReadMoreFields accepts version
 * 1.1.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 1)]
    public class SGUFISectionSystemCounters_1_1 : SGUFISectionSystemCounters_1_0
    {
        private int _mapQty;

        public SGUFISectionSystemCounters_1_1()
            : base()
        {

        }

        public int MapQty { get => _mapQty; set => _mapQty = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // If this check fails, MapQty keeps its default 0 on a new instance, and nothing more
            // is taken from the reader.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
            {
                return;
            }

            MapQty = reader.ReadInteger();
        }
    }
}
