/*
 * Reads the version 1.4 system counters layout by delegating to the 1.3 reader and then reading
 * four integers: a block and an offset for DBK, then a block and an offset for DBP. One check
 * against version 1.4 guards all four.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 4)]
    public class SGUFISectionSystemCounters_1_4 : SGUFISectionSystemCounters_1_3
    {
        private int _nextDBKBlock;
        private int _nextDBKOffset;
        private int _nextDBPBlock;
        private int _nextDBPOffset;

        public SGUFISectionSystemCounters_1_4()
            : base()
        {

        }

        public int NextDBKBlock { get => _nextDBKBlock; set => _nextDBKBlock = value; }
        public int NextDBKOffset { get => _nextDBKOffset; set => _nextDBKOffset = value; }
        public int NextDBPBlock { get => _nextDBPBlock; set => _nextDBPBlock = value; }
        public int NextDBPOffset { get => _nextDBPOffset; set => _nextDBPOffset = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
            {
                return;
            }

            // Either the check above skips all four reads or they run in this fixed order, so in
            // the stream each block comes directly before its offset.
            NextDBKBlock = reader.ReadInteger();
            NextDBKOffset = reader.ReadInteger();
            NextDBPBlock = reader.ReadInteger();
            NextDBPOffset = reader.ReadInteger();
        }
    }
}
