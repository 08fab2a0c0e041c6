/*
 * Adds one integer, NextCylPosition, to the system counters section at version 1.5. It is read
 * after all fields handled by the 1.4 reader, if CanReadMoreFields accepts version 1.5.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 5)]
    public class SGUFISectionSystemCounters_1_5 : SGUFISectionSystemCounters_1_4
    {
        private int _nextCylPosition;

        public SGUFISectionSystemCounters_1_5()
            : base()
        {

        }

        public int NextCylPosition { get => _nextCylPosition; set => _nextCylPosition = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // On rejection the method returns before touching the reader, so NextCylPosition stays
            // 0 on a new instance.
            if (!CanReadMoreFields(new SGUFIVersion(1, 5)))
            {
                return;
            }

            NextCylPosition = reader.ReadInteger();
        }
    }
}
