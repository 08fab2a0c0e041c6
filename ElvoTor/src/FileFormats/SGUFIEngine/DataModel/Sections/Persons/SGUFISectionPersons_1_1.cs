/*
 * Extends the Persons record with the version 1.1 fields, a nullable string IUID and an integer
 * IDBackup, which are read after all the inherited fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons
{
    [SGUFISectionDataClass(SGUFISectionType.Persons, 1, 1)]
    public class SGUFISectionPersons_1_1 : SGUFISectionPersons_1_0
    {
        // The Fileds        
        public string? IUID { get; set; }
        public int IDBackup { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;

            // The string comes before the integer in the stream, so reordering these two reads
            // would misparse both values.
            IUID = reader.ReadString();
            IDBackup = reader.ReadInteger();
        }
    }
}
