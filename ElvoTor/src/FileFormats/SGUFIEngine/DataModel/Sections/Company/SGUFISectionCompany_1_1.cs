/*
 * Extends the 1.0 Company layout with the string FactoryTimeZone; this is the type the Company
 * post-reader casts to.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Company
{
    [SGUFISectionDataClass(SGUFISectionType.Company, 1, 1)]
    public class SGUFISectionCompany_1_1 : SGUFISectionCompany_1_0
    {
        public string FactoryTimeZone { get; set; }

        public SGUFISectionCompany_1_1() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;

            // Read after AACode. It is null when CanReadMoreFields rejects 1.1, so a 1.1 object
            // can carry 1.0 data.
            FactoryTimeZone = reader.ReadString();
        }
    }
}
