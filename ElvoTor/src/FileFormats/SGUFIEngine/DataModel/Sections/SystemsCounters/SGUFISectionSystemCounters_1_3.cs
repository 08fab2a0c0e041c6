/*
 * Marks version 1.3 of the system counters section, which adds no fields, so Read consumes exactly
 * what the 1.2 reader consumes.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    /// <summary>
    /// The attribute ties this class to SystemCounters with the version numbers 1 and 3.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 3)]
    public class SGUFISectionSystemCounters_1_3 : SGUFISectionSystemCounters_1_2
    {

        public SGUFISectionSystemCounters_1_3()
            : base()
        {

        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
            {
            }
        }
    }
}
