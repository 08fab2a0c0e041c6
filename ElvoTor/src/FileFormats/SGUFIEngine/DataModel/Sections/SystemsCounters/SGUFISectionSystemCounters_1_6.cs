/*
 * Stands for version 1.6 of the system counters section, which adds no fields of its own; Read
 * passes straight through to the 1.5 reader.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    /// <summary>
    /// The 1.7 class derives from this one, so the chain of base.Read calls continues through this
    /// level even though it reads nothing itself.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 6)]
    public class SGUFISectionSystemCounters_1_6 : SGUFISectionSystemCounters_1_5
    {

        public SGUFISectionSystemCounters_1_6()
            : base()
        {

        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 6)))
            {
            }
        }
    }
}
