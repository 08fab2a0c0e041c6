/*
 * Extends the 1.9 system counters reader with three integers, read in the order PDQty, PIDNextPD,
 * NextPDHWGRID once all fields of versions up to 1.9 have been consumed. A single check against
 * version 1.10 decides whether any of the three is read.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 10)]
    public class SGUFISectionSystemCounters_1_10 : SGUFISectionSystemCounters_1_9
    {
        private int _pdQty;
        private int _pidNextPD;
        private int _nextPDHWGRID;

        public SGUFISectionSystemCounters_1_10()
            : base()
        {

        }

        public int PDQty { get => _pdQty; set => _pdQty = value; }
        public int PIDNextPD { get => _pidNextPD; set => _pidNextPD = value; }
        public int NextPDHWGRID { get => _nextPDHWGRID; set => _nextPDHWGRID = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 10)))
            {
                return;
            }

            // Keep these three reads in this order: every field is a plain integer, so swapping
            // two reads would silently swap their values.
            PDQty = reader.ReadInteger();
            PIDNextPD = reader.ReadInteger();
            NextPDHWGRID = reader.ReadInteger();
        }
    }
}
