/*
 * Reads version 1.0 of the PersonBySystem record, a pair of integers read as IDSystem and then
 * IDPerson, after whatever the base SGUFISectionData reads.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PersonBySystem
{
    [SGUFISectionDataClass(SGUFISectionType.PersonBySystem, 1, 0)]
    public class SGUFISectionPersonBySystem_1_0 : SGUFISectionData
    {
        public SGUFISectionPersonBySystem_1_0()
        {
            // Nothing to do
        }

        // The Fields
        public int IDSystem { get; set; }
        public int IDPerson { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // With version 1.0 as the threshold, the method returns early only when
            // CanReadMoreFields rejects the first version's fields, and both IDs then stay 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            /* THE FIELDS */
            IDSystem = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
        }
    }
}
