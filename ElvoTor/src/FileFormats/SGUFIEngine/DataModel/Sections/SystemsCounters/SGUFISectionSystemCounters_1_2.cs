/*
 * Reads the version 1.2 system counters layout: base.Read takes the 1.1 fields, then KeyProfileQty
 * and CylProfileQty are read as two consecutive integers if CanReadMoreFields accepts version 1.2.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 2)]
    public class SGUFISectionSystemCounters_1_2 : SGUFISectionSystemCounters_1_1
    {
        private int _keyProfileQty;
        private int _cylProfileQty;

        public SGUFISectionSystemCounters_1_2()
            : base()
        {

        }

        public int KeyProfileQty { get => _keyProfileQty; set => _keyProfileQty = value; }
        public int CylProfileQty { get => _cylProfileQty; set => _cylProfileQty = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // For example, if this check fails, both counters stay 0 on a new instance, and the
            // reader stays where the 1.1 fields ended.
            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
            {
                return;
            }

            KeyProfileQty = reader.ReadInteger();
            CylProfileQty = reader.ReadInteger();
        }
    }
}
