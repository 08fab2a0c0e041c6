/*
 * Adds the version 1.9 field NextCKeySubMasterUID to the system counters section as a single
 * integer, read after the 1.8 fields if CanReadMoreFields accepts version 1.9.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 9)]
    public class SGUFISectionSystemCounters_1_9 : SGUFISectionSystemCounters_1_8
    {
        private int _nextCKeySubMasterUID;

        public SGUFISectionSystemCounters_1_9()
            : base()
        {

        }

        public int NextCKeySubMasterUID { get => _nextCKeySubMasterUID; set => _nextCKeySubMasterUID = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // An early return here still leaves the 1.10 and later levels to call
            // CanReadMoreFields with their own versions.
            if (!CanReadMoreFields(new SGUFIVersion(1, 9)))
            {
                return;
            }

            NextCKeySubMasterUID = reader.ReadInteger();
        }
    }
}
